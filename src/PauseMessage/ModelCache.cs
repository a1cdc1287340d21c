using Gameplay;
using GUIEngine;

namespace PauseMessage
{
    /// <summary>
    /// What the HUD shows in place of itself while the game is paused: the message page.
    /// </summary>
    internal class ModelCache : ScreenBase
    {
        public ModelCache(MainGame owner)
            : base(owner)
        {
        }

        protected override void Init()
        {
            this.Page = Page.FromFile(MessageBoxes.LocalizedText.PageFile);
        }
    }
}
