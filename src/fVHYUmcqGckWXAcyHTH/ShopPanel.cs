using Gameplay;

namespace fVHYUmcqGckWXAcyHTH
{
    /// <summary>
    /// The shop panel of the story: it shows the player's gold, refreshed from the save.
    /// </summary>
    internal class ShopPanel : ScreenBase
    {
        private int gold;

        public ShopPanel(MainGame owner)
            : base(owner)
        {
        }

        public void Refresh()
        {
            this.gold = AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.gold;
        }

        /// <summary>
        /// Closes the panel.
        /// </summary>
        public void CWEZcIRWHN()
        {
            this.Deactivate();
        }
    }
}
