using System;
using AppHost;
using Gameplay;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// A story level's cutscene, named by its catalog record, plays once the level has loaded.
    /// </summary>
    public partial class MainGameTests
    {
        /// <summary>
        /// Play, then Story: until the fight steps, whether the player field named played while
        /// the level was loading; a scripted name, when given, replaces the level's own.
        /// </summary>
        private static bool PlayedBeforeTheFight(string player, string scripted = null)
        {
            Func<MainGame, bool> story = IntoTheStory();
            bool played = false;
            MainGame game = RunGame((g, frame) =>
            {
                if (scripted != null && g.IsReady && Phase(g) == GameStates.GamePhase.Loading)
                {
                    g.GetCurrentLevelInfo().ScriptedCutscene = scripted;
                }
                played |= g.IsReady && Phase(g) == GameStates.GamePhase.Loading && Field<ScreenBase>(g, player).IsActive();
                return story(g);
            });
            LeaveScene(game);
            Assert.Equal(GameStates.GamePhase.Playing, Phase(game));
            Assert.False(game.IsCutscenePlaying());
            return played;
        }

        /// <summary>
        /// The first story level names a standard cutscene: it plays, and its end starts the fight.
        /// </summary>
        [Fact]
        public void ALevelWithACutscenePlaysItAndItsEndStartsTheFight()
        {
            Assert.True(PlayedBeforeTheFight("standardCutscenePlayer"));
        }

        /// <summary>
        /// A scripted cutscene that is not there gives way to the level's standard one.
        /// </summary>
        [Fact]
        public void AScriptedCutsceneThatIsNotThereFallsBackToTheStandardOne()
        {
            Assert.True(PlayedBeforeTheFight("standardCutscenePlayer", "missing"));
        }

        /// <summary>
        /// The second story level (the save's last level) names a scripted cutscene: its end starts
        /// the fight too.
        /// </summary>
        [Fact]
        public void AScriptedCutscenesEndStartsTheFight()
        {
            GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex = 1;
            try
            {
                Assert.True(PlayedBeforeTheFight("scriptedCutscenePlayer"));
            }
            finally
            {
                NewSave();
            }
        }
    }
}
