using Gameplay;

namespace AchievementListing
{
    /// <summary>
    /// The achievements list: opened and closed (shown or hidden), and emptied of the
    /// achievements gained when the player resets them.
    /// </summary>
    internal class AchievementList : ScreenBase
    {
        public AchievementList(MainGame owner)
            : base(owner)
        {
        }

        public void SetOpen(bool open)
        {
            if (open)
            {
                this.Activate();
            }
            else
            {
                this.Deactivate();
            }
        }

        public void SetVisible(bool visible)
        {
            this.SetOpen(visible);
        }

        public void Close()
        {
            this.Deactivate();
        }

        /// <summary>
        /// The list's callback form of Close.
        /// </summary>
        public void OnClosed(object state)
        {
            this.Close();
        }

        /// <summary>
        /// Empties the list shown: it closes.
        /// </summary>
        public void Clear()
        {
            this.Reset();
        }

        public override void Reset()
        {
            this.Close();
        }

        /// <summary>
        /// Forgets every achievement gained (after the player confirmed the reset).
        /// </summary>
        public void ForgetGainedAchievements()
        {
            bool[] gained = AppHost.GameContext.GetInstance().GameSaveData.archievements;
            System.Array.Clear(gained, 0, gained.Length);
        }
    }
}
