using System;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Gameplay;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// The items that start over: New game on the main menu.
    /// </summary>
    public partial class MainGameTests
    {
        /// <summary>
        /// A script that presses each key once its menu takes input, the keys up between two
        /// presses; it answers whether all have been pressed.
        /// </summary>
        private static Func<MainGame, bool> Choose(params (GameStates.GamePhase Phase, Keys Key)[] steps)
        {
            int step = 0;
            bool released = true;
            return g =>
            {
                if (released && step < steps.Length && Settled(g, steps[step].Phase) && g.IsReady && !BoxShown(g))
                {
                    Press(steps[step++].Key);
                    released = false;
                    return false;
                }
                released = true;
                return step == steps.Length;
            };
        }

        /// <summary>
        /// New game (the main menu's fourth item) after a level's clear was recorded: the world
        /// map follows, the record is gone and a new save is named.
        /// </summary>
        [Fact]
        public void NewGameResetsAClearedRecord()
        {
            int levelHash = Utility.GetStringHash("Placeholder");
            Func<MainGame, bool> newGame = Choose((GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Up), (GameStates.GamePhase.MainMenu, Keys.Enter));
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
                Assert.Empty(AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.levelRecords);
                Assert.NotNull(GameSaveData.CurrentSaveName);
            }
            finally
            {
                AppHost.GameContext.GetInstance().GameSaveData.ResetData();
                GameSaveData.CurrentSaveName = null;
            }
        }
    }
}
