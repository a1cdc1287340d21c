using System;
using System.IO;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Gameplay;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// The ending and credits after the last level, and a save loaded from the main menu.
    /// </summary>
    public partial class MainGameTests
    {
        private static void SetCleared(string name, int best)
        {
            int id = Utility.GetStringHash(name);
            AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords[id] = new GameSaveData.StoryModeRecord.LevelRecord { ID = id, bestTotal = best };
        }

        /// <summary>
        /// Both levels cleared and the last selected: Prepare, the fight won, Continue leads to the
        /// Ending, whose item starts the credits; their end (a level with no foes, won at once)
        /// returns to the main menu.
        /// </summary>
        [Fact]
        public void TheLastLevelsClearLeadsThroughTheEndingAndCreditsToTheMainMenu()
        {
            SetCleared("Placeholder", 100);
            SetCleared("Placeholder2", 100);
            AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.lastLevelIndex = 1;
            Func<MainGame, bool> script = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Enter), (GameStates.GamePhase.Prepare, Keys.Enter));
            Func<MainGame, bool> ending = Choose((GameStates.GamePhase.Victory, Keys.Enter), (GameStates.GamePhase.Ending, Keys.Enter));
            bool won = false;
            bool credits = false;
            try
            {
                MainGame game = RunGame((g, frame) =>
                {
                    if (!won)
                    {
                        won = script(g) && Fighting(g);
                        if (won)
                        {
                            Win(g);
                        }
                        return false;
                    }
                    credits |= Field<GameStartState>(g, "startState") == GameStartState.Credits && Phase(g) == GameStates.GamePhase.Playing;
                    return ending(g) && MenuReady(g);
                });
                LeaveScene(game);
                Assert.True(credits);
                Assert.Equal(GameStates.GamePhase.MainMenu, Phase(game));
            }
            finally
            {
                File.Delete(SavePath);
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            }
        }

        /// <summary>
        /// A save in the folder the load menu lists is its item; choosing it reads it and the
        /// world map shows its cleared levels, the second (opened by the first) cleared, not new.
        /// </summary>
        [Fact]
        public void LoadGameListsASaveAndLoadingItRestoresTheClearedLevel()
        {
            const string file = "Content/7818/7830";
            SetCleared("Placeholder", 77);
            SetCleared("Placeholder2", 77);
            using (Stream stream = File.Create(file))
            {
                AppHost.GameContext.GetInstance().SaveGameData(stream);
            }
            AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            Func<MainGame, bool> script = Choose((GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.LoadGame, Keys.Enter));
            try
            {
                MainGame game = RunGame((g, frame) => script(g) && Settled(g, GameStates.GamePhase.WorldMap));
                LevelCatalog.Camera.CameraMode[] levels = Field<LevelCatalog.Camera>(game, "levelLoader").GetScrolls()[0].Levels;
                Assert.Equal(GameStates.GamePhase.WorldMap, Phase(game));
                Assert.Equal(77, levels[0].BestTotal);
                Assert.True(levels[1].IsCleared());
                Assert.False(levels[1].IsNew());
            }
            finally
            {
                File.Delete(file);
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            }
        }
    }
}
