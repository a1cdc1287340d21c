using Gameplay;

namespace Snj5m4QFGQYKW1sRrJZ
{
    /// <summary>
    /// The achievements list: opened and closed, shown or hidden, and its selection reset.
    /// </summary>
    internal class AchievementList : ScreenBase
    {
        private bool open;
        private bool visible = true;
        private int selected;

        public AchievementList(MainGame owner)
            : base(owner)
        {
        }

        public void SetOpen(bool open)
        {
            this.open = open;
        }

        public void SetVisible(bool visible)
        {
            this.visible = visible;
        }

        public void Close()
        {
            this.open = false;
            this.Deactivate();
        }

        /// <summary>
        /// The list's callback form of Close.
        /// </summary>
        public void OnClosed(object state)
        {
            this.Close();
        }

        public void Clear()
        {
            this.selected = 0;
        }

        public override void Reset()
        {
            this.Close();
            this.Clear();
        }

        /// <summary>
        /// Forgets every achievement gained (after the player confirmed the reset).
        /// </summary>
        public void WgT5qH51ZO()
        {
            bool[] gained = AppHost.GameContext.GetInstance().GameSaveData.archievements;
            System.Array.Clear(gained, 0, gained.Length);
            this.Clear();
        }
    }
}
