using Gameplay;

namespace Matchmaking
{
    /// <summary>
    /// The matchmaking screen (no online service is reached in this build).
    /// </summary>
    internal class MatchmakingService : ScreenBase
    {
        public MatchmakingService(MainGame owner)
            : base(owner)
        {
        }
    }
}
