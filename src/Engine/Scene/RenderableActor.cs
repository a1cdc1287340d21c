namespace Engine.Scene
{
    /// <summary>
    /// An actor that shows a renderable.
    /// </summary>
    public class RenderableActor : SceneActor
    {
        private Renderable renderable = new Renderable();

        public Renderable Renderable
        {
            get { return this.renderable; }
            set { this.renderable = value; }
        }
    }
}
