namespace Engine.Scene
{
    /// <summary>
    /// Holds the scene the game's actors live in (GameContext's scene host, game manager and story
    /// context).
    /// </summary>
    public class SceneHost
    {
        private readonly SceneGraph scene = new SceneGraph();

        public SceneGraph Scene
        {
            get { return this.scene; }
        }
    }
}
