using Gameplay;

namespace Fwc6i3DLsr1oH3Av0yh
{
    /// <summary>
    /// The banner shown when an achievement is reached.
    /// </summary>
    internal class BannerNotifier : ScreenBase
    {
        public BannerNotifier(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Shows the banner, or takes it away.
        /// </summary>
        public void Begin(bool show)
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
    }
}
