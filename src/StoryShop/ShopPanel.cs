using Gameplay;

namespace StoryShop
{
    /// <summary>
    /// The shop panel of the story: it shows the player's gold, refreshed from the save.
    /// </summary>
    internal class ShopPanel : ScreenBase
    {
        public ShopPanel(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The gold shown.
        /// </summary>
        public int Gold { get; private set; }

        public void Refresh()
        {
            this.Gold = AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.gold;
        }
    }
}
