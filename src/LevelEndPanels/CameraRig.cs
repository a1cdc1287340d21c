using Gameplay;
using GUIEngine;

namespace LevelEndPanels
{
    /// <summary>
    /// A level's win or loss panel: a menu shown when the level ends, whose back goes to the main
    /// menu (the MainMenu phase's handler); taken away when the player resets. The loss panel's
    /// items play the level again (OnContinueSelected) or go back to the main menu.
    /// </summary>
    internal class CameraRig : MenuScreen
    {
        public CameraRig(MainGame owner)
            : this(owner, MainGame.DefeatPage, owner.OnContinueSelected, owner.GetPhaseHandler(GameStates.GamePhase.MainMenu))
        {
        }

        /// <summary>
        /// A panel over the page file, with one handler per item in order.
        /// </summary>
        public CameraRig(MainGame owner, string pageFile, params Control.OnEvent[] handlers)
            : base(owner, pageFile, 0, owner.GetPhaseHandler(GameStates.GamePhase.MainMenu), handlers)
        {
        }

        /// <summary>
        /// Shows the panel (the player and the two flags are not used by this panel).
        /// </summary>
        public void ShowPanel(int player, bool rumble, bool withSound)
        {
            this.Begin();
        }

        public void Begin()
        {
            this.Activate();
        }
    }
}
