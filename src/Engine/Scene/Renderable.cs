namespace Engine.Scene
{
    /// <summary>
    /// What a renderable actor draws; a frozen renderable is left out of updates and drawing.
    /// </summary>
    public class Renderable
    {
        private bool frozen;

        public void Freeze(bool freeze)
        {
            this.frozen = freeze;
        }

        public bool IsFrozen()
        {
            return this.frozen;
        }
    }
}
