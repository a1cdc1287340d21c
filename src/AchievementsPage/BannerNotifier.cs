using AppHost;
using com.talrerex.HurricaneXOL.Protocols;
using Gameplay;

namespace AchievementsPage
{
    /// <summary>
    /// The achievements page: Reset (behind the confirm box), then each achievement of the save
    /// record as the tracker knows it, marked "Gained" when gained; back returns to the main menu.
    /// </summary>
    internal class BannerNotifier : MenuScreen
    {
        public const string PageFile = "achievements.xml";

        public BannerNotifier(MainGame owner)
            : base(owner, PageFile, 0, owner.OnBackToMainMenu, owner.OnResetAchievements, delegate { })
        {
        }

        /// <summary>
        /// Shows the page with the marks as they are now, or takes it away.
        /// </summary>
        public void Begin(bool show)
        {
            if (show)
            {
                IAchievment tracker = GameContext.GetInstance().AchievmentSystem;
                string[] names = new string[GameContext.GetInstance().GameSaveData.archievements.Length + 1];
                names[0] = "Reset";
                for (int i = 1; i < names.Length; i++)
                {
                    names[i] = "Achievement" + i + (tracker.GetIsActive(i - 1) ? " Gained" : "");
                }
                this.SetFiles(names);
                this.Activate();
            }
            else
            {
                this.Deactivate();
            }
        }
    }
}
