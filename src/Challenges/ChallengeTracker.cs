using Gameplay;

namespace Challenges
{
    /// <summary>
    /// The challenge screen; it has no page in this build.
    /// </summary>
    internal class ChallengeTracker : ScreenBase
    {
        public ChallengeTracker(MainGame owner)
            : base(owner)
        {
        }
    }
}
