using Gameplay;

namespace DnL19UeeSfuZ9NTA0y
{
    /// <summary>
    /// A level's win or loss panel: a menu shown when the level ends, whose items play the level
    /// again (OnContinueSelected) or go back to the main menu (the MainMenu phase's handler), as
    /// back does; taken away when the player resets.
    /// </summary>
    internal class CameraRig : MenuScreen
    {
        public CameraRig(MainGame owner, string pageFile = MainGame.DefeatPage)
            : base(owner, pageFile, 0, owner.GetPhaseHandler(GameStates.GamePhase.MainMenu), owner.OnContinueSelected, owner.GetPhaseHandler(GameStates.GamePhase.MainMenu))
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
