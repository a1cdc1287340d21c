using System;
using Gameplay;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    public partial class MainGameTests
    {
        /// <summary>
        /// Play, then Story, then the player, who faces the enemies coming at it, taps A (held for
        /// six frames out of twelve): each blow hurts again the foes the last one hurt, so both
        /// fall before the player does and the win panel shows.
        /// </summary>
        [Fact]
        public void APlayerWhoFacesTheEnemiesAndAttacksWinsTheLevel()
        {
            Func<MainGame, bool> story = IntoTheStory();
            int fought = 0;
            EngineHosting.Camera.Outcome outcome = EngineHosting.Camera.Outcome.None;
            MainGame game = RunGame((g, frame) =>
            {
                if (story(g) && ++fought % 12 < 6)
                {
                    Press(Keys.A);
                }
                outcome = Field<EngineHosting.Camera>(g, "engineHost").LastOutcome;
                return Phase(g) == GameStates.GamePhase.Victory || Phase(g) == GameStates.GamePhase.Defeat;
            });
            LeaveScene(game);
            Assert.Equal(GameStates.GamePhase.Victory, Phase(game));
            Assert.True(Field<ScreenBase>(game, "victoryScreen").IsActive());
            Assert.Equal(EngineHosting.Camera.Outcome.Won, outcome);
        }
    }
}
