using System;
using System.IO;
using System.Reflection;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Gameplay;
using GUIEngine;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// What follows a won level: the result, the way on through the save, the clear recorded and
    /// read back by the next start.
    /// </summary>
    public partial class MainGameTests
    {
        private const string SavePath = "Content/5872";

        /// <summary>
        /// Story's first level, won through the engine host with these scores; then the script runs
        /// until it answers true, and next once the game has ended. The save written and the
        /// progress kept go afterwards.
        /// </summary>
        private static MainGame WinTheStory(Func<MainGame, bool> after, Action next = null)
        {
            Func<MainGame, bool> story = IntoTheStory();
            bool won = false;
            try
            {
                MainGame game = RunGame((g, frame) =>
                {
                    if (!won && story(g))
                    {
                        Win(g);
                        won = true;
                    }
                    return won && after(g);
                });
                LeaveScene(game);
                next?.Invoke();
                return game;
            }
            finally
            {
                File.Delete(SavePath);
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
            }
        }

        /// <summary>
        /// The level is won through the engine host, with these scores.
        /// </summary>
        private static void Win(MainGame g)
        {
            GameSaveData.ClearRecord record = new GameSaveData.ClearRecord { totalScore = 1234, timeScore = 1300, hurtScore = -66 };
            Field<EngineHosting.Camera>(g, "engineHost").GameWin(null, null, record, new GameSaveData.ClearDetailsRecord(), new GameSaveData.ClearScoreCoop(), new GameSaveData.ClearScoreCoop(), 0, false);
        }

        /// <summary>
        /// The text of the screen's page's Text label.
        /// </summary>
        private static string PageText(ScreenBase screen)
        {
            Page page = (Page)typeof(ScreenBase).GetField("Page", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
            return ((Label)page.FindChild("Text", true)).Text;
        }

        private static bool Settled(MainGame g, GameStates.GamePhase phase)
        {
            return Phase(g) == phase && !Field<ScreenBase>(g, "animationPlayer").IsActive();
        }

        /// <summary>
        /// After Victory, the first item (Continue), until the phase the flow leads to is up.
        /// </summary>
        private static Func<MainGame, bool> ContinueTo(GameStates.GamePhase phase)
        {
            Func<MainGame, bool> confirm = Choose((GameStates.GamePhase.Victory, Keys.Enter));
            return g => confirm(g) && Settled(g, phase);
        }

        [Fact]
        public void TheWinsResultShowsItsScores()
        {
            string text = null;
            bool panel = false;
            WinTheStory(g =>
            {
                if (!Settled(g, GameStates.GamePhase.Victory))
                {
                    return false;
                }
                ScreenBase result = Field<ScreenBase>(g, "fadeOutTimer");
                text = result.IsActive() ? PageText(result) : null;
                panel = Field<ScreenBase>(g, "victoryScreen").IsActive();
                return true;
            });
            Assert.True(panel);
            Assert.EndsWith("\n1234\n1300\n-66", text);
        }

        [Fact]
        public void ContinueAfterAWinWritesTheSaveAndReachesTheLobby()
        {
            bool saved = false;
            bool lobby = false;
            Func<MainGame, bool> lobbyUp = ContinueTo(GameStates.GamePhase.Lobby);
            MainGame game = WinTheStory(g =>
            {
                if (!lobbyUp(g))
                {
                    return false;
                }
                saved = File.Exists(SavePath);
                lobby = Field<System.Collections.Generic.Dictionary<GameStates.GamePhase, MenuScreen>>(g, "phaseScreens")[GameStates.GamePhase.Lobby].IsActive();
                return true;
            });
            Assert.True(saved);
            Assert.True(lobby);
            Assert.False(Field<ScreenBase>(game, "fadeOutTimer").IsActive());
        }

        [Fact]
        public void AWonLevelIsClearedAndOpensTheNext()
        {
            MainGame game = WinTheStory(g => Settled(g, GameStates.GamePhase.Victory));
            LevelCatalog.Camera.CameraMode[] levels = Field<LevelCatalog.Camera>(game, "levelLoader").GetScrolls()[0].Levels;
            Assert.True(levels[0].IsCleared());
            Assert.Equal(1234, levels[0].BestTotal);
            Assert.True(levels[1].IsNew());
        }

        [Fact]
        public void TheNextStartReadsTheClearFromTheSave()
        {
            int best = 0;
            WinTheStory(ContinueTo(GameStates.GamePhase.Lobby), () =>
            {
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
                RunGame((g, frame) => MenuReady(g));
                best = AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords[Utility.GetStringHash("Placeholder")].bestTotal;
            });
            Assert.Equal(1234, best);
        }
    }
}
