using Gameplay;

namespace ProfileScreen
{
    /// <summary>
    /// The player's profile screen; it remembers whether the game was finished, after which the
    /// credits lead back to the main menu rather than the title.
    /// </summary>
    internal class ProfileLoader : ScreenBase
    {
        private bool finished;

        public ProfileLoader(MainGame owner)
            : base(owner)
        {
        }

        public void Open()
        {
            this.Open(true);
        }

        /// <summary>
        /// Shows the screen, or takes it away.
        /// </summary>
        public void Open(bool show)
        {
            if (show)
            {
                this.Activate();
            }
            else
            {
                this.Deactivate();
            }
        }

        public bool WasGameFinished()
        {
            return this.finished;
        }

        public void SetGameFinished(bool finished)
        {
            this.finished = finished;
        }
    }
}
