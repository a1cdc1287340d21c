using Gameplay;

namespace DnL19UeeSfuZ9NTA0y
{
    /// <summary>
    /// A level's win or loss panel: shown when the level ends, begun again when its phase is
    /// re-entered, and taken away when the player resets.
    /// </summary>
    internal class CameraRig : ScreenBase
    {
        public CameraRig(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Shows the panel (the player and the two flags are not used by this panel).
        /// </summary>
        public void aqtehjTjUG(int player, bool rumble, bool withSound)
        {
            this.Begin();
        }

        public void SVJGY79VI9(int player, bool rumble, bool withSound)
        {
            this.aqtehjTjUG(player, rumble, withSound);
        }

        public void Begin()
        {
            this.Activate();
        }

        public void KCPGsZR7u7()
        {
            this.Deactivate();
        }
    }
}
