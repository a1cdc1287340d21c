using System;
using System.Linq;
using AppHost;
using Gameplay;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// The achievements page, from the main menu.
    /// </summary>
    public partial class MainGameTests
    {
        /// <summary>
        /// A new save, its achievements kept by the tracker (as a new game starts one).
        /// </summary>
        private static void NewSave()
        {
            GameContext.GetInstance().GameSaveData.ResetData();
            ((Progression.AchievementTracker)GameContext.GetInstance().AchievmentSystem).LoadRecords(GameContext.GetInstance().GameSaveData.archievements);
        }

        private static string[] AchievementLabels(MainGame game)
        {
            GUIEngine.TextMenu menu = Field<AchievementsPage.BannerNotifier>(game, "achievementsMenu").Menu;
            return Enumerable.Range(0, menu.ItemCount).Select(i => menu.GetLabel(i).Text).ToArray();
        }

        /// <summary>
        /// An achievement gained shows as gained on the page (main menu's third item); its first
        /// item, Reset, confirmed in the box, clears the mark; back returns to the main menu.
        /// </summary>
        [Fact]
        public void TheAchievementsPageShowsAGainedMarkAndResetClearsIt()
        {
            Func<MainGame, bool> next = g => true;
            Func<MainGame, bool> page = g => Settled(g, GameStates.GamePhase.Achievements) && !BoxShown(g);
            (Func<MainGame, bool> ready, Keys key)[] script =
            {
                (MenuReady, Keys.Down), (next, Keys.None), (next, Keys.Down), (next, Keys.None), (next, Keys.Enter), (next, Keys.None),
                (page, Keys.Enter), (next, Keys.None), (BoxShown, Keys.Enter), (next, Keys.None), (page, Keys.X), (next, Keys.None),
            };
            string[] gained = null;
            string[] reset = null;
            int step = 0;
            NewSave();
            try
            {
                MainGame game = RunGame((g, frame) =>
                {
                    if (step == script.Length || !script[step].ready(g))
                    {
                        return step == script.Length && MenuReady(g);
                    }
                    if (step == 0)
                    {
                        GameContext.GetInstance().AchievmentSystem.Active(10);
                    }
                    gained = step == 6 ? AchievementLabels(g) : gained;
                    reset = step == 10 ? AchievementLabels(g) : reset;
                    Press(script[step++].key);
                    return false;
                });
                Assert.Equal(13, gained.Length);
                Assert.Equal("Reset", gained[0]);
                Assert.Equal("Achievement11 Gained", gained[11]);
                Assert.Equal("Achievement10", gained[10]);
                Assert.Equal("Achievement11", reset[11]);
                Assert.False(GameContext.GetInstance().GameSaveData.archievements[10]);
                Assert.Equal(GameStates.GamePhase.MainMenu, Phase(game));
            }
            finally
            {
                NewSave();
            }
        }
    }
}
