using Gameplay;
using GUIEngine;

namespace Leaderboards
{
    /// <summary>
    /// The leaderboard screen; a click on it (the match flow's confirm) takes it away.
    /// </summary>
    internal class ButtonHandler : ScreenBase
    {
        public ButtonHandler(MainGame owner)
            : base(owner)
        {
        }

        public void OnClick(Control sender, object argument, int value)
        {
            this.Deactivate();
        }
    }
}
