using System;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Gameplay;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// The items the menus gained: New game on the main menu, Tutorial on and Match on the
    /// play-select menu.
    /// </summary>
    public partial class MainGameTests
    {
        /// <summary>
        /// New game (the main menu's fourth item) after a level's clear was recorded: the world
        /// map follows, the record is gone and a new save is named.
        /// </summary>
        [Fact]
        public void NewGameResetsAClearedRecord()
        {
            int levelHash = Utility.GetStringHash("Placeholder");
            Func<MainGame, bool> newGame = Choose((GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Enter));
            bool recorded = false;
            try
            {
                MainGame game = RunGame((g, frame) =>
                {
                    if (!recorded && MenuReady(g))
                    {
                        AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords[levelHash] = new GameSaveData.StoryModeRecord.LevelRecord { ID = levelHash, bestTotal = 1234 };
                        recorded = true;
                    }
                    return newGame(g) && Settled(g, GameStates.GamePhase.WorldMap);
                });
                Assert.Equal(GameStates.GamePhase.WorldMap, Phase(game));
                Assert.True(Field<LevelCatalog.Camera>(game, "levelLoader").GetSelectedLevel().IsUnlocked());
                Assert.Empty(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords);
                Assert.NotNull(GameSaveData.CurrentSaveName);
            }
            finally
            {
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
                GameSaveData.CurrentSaveName = null;
            }
        }

        /// <summary>
        /// Tutorial on (the play-select menu's sixth item) starts the story's fight with the
        /// tutorial on; a tutorial the arena then opens shows its tip on the HUD.
        /// </summary>
        [Fact]
        public void TheTutorialReachesTheFightWithTheTutorialOnAndShowsItsTip()
        {
            Func<MainGame, bool> tutorial = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Up), (GameStates.GamePhase.PlaySelect, Keys.Up), (GameStates.GamePhase.PlaySelect, Keys.Enter));
            bool tutorialOn = false;
            try
            {
                MainGame game = RunGame((g, frame) =>
                {
                    if (!tutorial(g) || Phase(g) != GameStates.GamePhase.Playing || Field<int>(g, "frameCount") == 0)
                    {
                        return false;
                    }
                    tutorialOn = AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialModeOn;
                    Field<EngineHosting.Camera>(g, "engineHost").OpenTutorial(GameTutorialType.BasicControl);
                    return true;
                });
                LeaveScene(game);
                Assert.True(tutorialOn);
                Assert.True(AppHost.GameContext.GetInstance().GetGameScreen().FindChild("BasicControl", false).Visible);
            }
            finally
            {
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            }
        }

        /// <summary>
        /// Match shows its page; confirm runs the handler StartMatch registered (it takes the
        /// leaderboard screen away), and back returns to the play-select menu.
        /// </summary>
        [Fact]
        public void MatchsConfirmRunsItsHandler()
        {
            Func<MainGame, bool> match = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Down), (GameStates.GamePhase.PlaySelect, Keys.Enter));
            Func<MainGame, bool> confirm = Choose((GameStates.GamePhase.Match, Keys.Enter));
            Func<MainGame, bool> back = Choose((GameStates.GamePhase.Match, Keys.X));
            bool pageShown = false;
            bool handlerRan = false;
            MainGame game = RunGame((g, frame) =>
            {
                if (!match(g))
                {
                    return false;
                }
                if (!pageShown && Settled(g, GameStates.GamePhase.Match))
                {
                    pageShown = Field<System.Collections.Generic.Dictionary<GameStates.GamePhase, MenuScreen>>(g, "phaseScreens")[GameStates.GamePhase.Match].IsActive();
                    g.ClickHandler.Activate();
                }
                if (!pageShown || !confirm(g))
                {
                    return false;
                }
                handlerRan |= !g.ClickHandler.IsActive();
                return back(g) && Settled(g, GameStates.GamePhase.PlaySelect);
            });
            Assert.True(pageShown);
            Assert.True(handlerRan);
            Assert.Equal(GameStates.GamePhase.PlaySelect, Phase(game));
        }
    }
}
