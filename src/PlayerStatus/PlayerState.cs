using Gameplay;

namespace PlayerStatus
{
    /// <summary>
    /// The player-state screen, shown when the game returns to its start phase.
    /// </summary>
    internal class PlayerState : ScreenBase
    {
        public PlayerState(MainGame owner)
            : base(owner)
        {
        }
    }
}
