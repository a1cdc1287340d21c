using System;
using System.IO;
using com.talrerex.HurricaneXOL.Protocols;
using Gameplay;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// Choosing what to play: the world map, the level select and the prepare screen.
    /// </summary>
    public partial class MainGameTests
    {
        /// <summary>
        /// A script that presses each key once its phase is up and settled and no box is over it
        /// (the keys up between two presses), and answers whether all have been pressed.
        /// </summary>
        private static Func<MainGame, bool> Choose(params (GameStates.GamePhase Phase, Keys Key)[] steps)
        {
            int next = 0;
            bool released = true;
            return g =>
            {
                if (released && next < steps.Length && g.IsReady && Settled(g, steps[next].Phase) && !BoxShown(g))
                {
                    Press(steps[next++].Key);
                    released = false;
                    return false;
                }
                released = true;
                return next == steps.Length;
            };
        }

        private static bool Fighting(MainGame g)
        {
            return Phase(g) == GameStates.GamePhase.Playing && Field<int>(g, "frameCount") > 0;
        }

        private static LevelCatalog.Camera.CameraMode Played(MainGame game)
        {
            return Field<LevelCatalog.Camera>(game, "levelLoader").GetSelectedLevel();
        }

        /// <summary>
        /// Survival's map: confirm on the second level (locked) starts nothing; up and confirm
        /// start the first, with the HUD shown again.
        /// </summary>
        [Fact]
        public void TheWorldMapStartsAnUnlockedLevelAndNotALockedOne()
        {
            Func<MainGame, bool> script = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Enter),
                (GameStates.GamePhase.WorldMap, Keys.Down), (GameStates.GamePhase.WorldMap, Keys.Enter), (GameStates.GamePhase.WorldMap, Keys.Up), (GameStates.GamePhase.WorldMap, Keys.Enter));
            bool hud = false;
            MainGame game = RunGame((g, frame) =>
            {
                if (!script(g) || !Fighting(g))
                {
                    return false;
                }
                hud = Field<EngineHosting.Camera>(g, "engineHost").UI.Visible;
                return true;
            });
            LeaveScene(game);
            Assert.Equal(GameStates.GamePhase.Playing, Phase(game));
            Assert.Equal("Placeholder", Played(game).Name);
            Assert.True(hud);
        }

        /// <summary>
        /// One level cleared and the next opened: Story shows the story's map, its cursor on the
        /// selected level and the next marked new; down and confirm play the next.
        /// </summary>
        [Fact]
        public void StoryWithANewLevelOpenShowsItsMapWhereTheNewLevelIsPlayed()
        {
            SetCleared("Placeholder", 100);
            Func<MainGame, bool> script = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Enter), (GameStates.GamePhase.WorldMap, Keys.Down), (GameStates.GamePhase.WorldMap, Keys.Enter));
            string map = null;
            MainGame game = RunGame((g, frame) =>
            {
                if (map == null && Settled(g, GameStates.GamePhase.WorldMap))
                {
                    map = PageText(Field<LevelCatalog.Camera>(g, "levelLoader"));
                }
                return script(g) && Fighting(g);
            });
            AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            LeaveScene(game);
            Assert.Equal("> Placeholder Cleared\nPlaceholder2 New\n\n", map);
            Assert.Equal("Placeholder2", Played(game).Name);
        }

        /// <summary>
        /// Custom, then the level select's level: the player, tapping A as in the story, wins the
        /// versus fight; Continue leads to the Versus result, whose item returns to the main menu.
        /// </summary>
        [Fact]
        public void AVersusFightWonByPlayReachesTheVersusResultAndItsMainMenu()
        {
            Func<MainGame, bool> custom = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Down),
                (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Enter), (GameStates.GamePhase.LevelSelect, Keys.Enter));
            Func<MainGame, bool> after = Choose((GameStates.GamePhase.Victory, Keys.Enter), (GameStates.GamePhase.VersusResult, Keys.Enter));
            int fought = 0;
            bool versus = false;
            bool result = false;
            try
            {
                MainGame game = RunGame((g, frame) =>
                {
                    if (!custom(g))
                    {
                        return false;
                    }
                    if (Fighting(g) && ++fought % 12 < 6)
                    {
                        versus = Field<GameMode>(g, "gameMode") == GameMode.Vs;
                        Press(Keys.A);
                    }
                    result |= Settled(g, GameStates.GamePhase.VersusResult);
                    return Phase(g) == GameStates.GamePhase.Defeat || (after(g) && MenuReady(g));
                });
                LeaveScene(game);
                Assert.True(versus);
                Assert.True(result);
                Assert.Equal(GameStates.GamePhase.MainMenu, Phase(game));
            }
            finally
            {
                File.Delete(SavePath);
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            }
        }

        /// <summary>
        /// Two cleared levels send Story to Prepare, which shows the selected level; its confirm
        /// starts it.
        /// </summary>
        [Fact]
        public void PreparesConfirmStartsTheLevel()
        {
            SetCleared("Placeholder", 100);
            SetCleared("Placeholder2", 100);
            string shown = null;
            Func<MainGame, bool> script = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Enter), (GameStates.GamePhase.Prepare, Keys.Enter));
            MainGame game = RunGame((g, frame) =>
            {
                if (Settled(g, GameStates.GamePhase.Prepare))
                {
                    shown = ((GUIEngine.Label)Field<MenuScreen>(g, "stageDirector").Menu.Parent.FindChild("Level", true)).Text;
                }
                return script(g) && Fighting(g);
            });
            AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            LeaveScene(game);
            Assert.Equal("Placeholder", shown);
            Assert.Equal(GameStates.GamePhase.Playing, Phase(game));
        }
    }
}
