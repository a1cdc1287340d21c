using com.talrerex.HurricaneXOL.Engine;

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

        /// <summary>
        /// Takes every actor out of the scene.
        /// </summary>
        public void UnloadScene()
        {
            IActor root = this.scene.RootActor;
            while (root.GetChildNum() > 0)
            {
                root.GetChild(0).DetachFromParent();
            }
        }

        public void ResetScene()
        {
            this.UnloadScene();
        }
    }
}
