using Gameplay;

namespace DailyRewardsScreen
{
    /// <summary>
    /// The daily-rewards screen; it has no page in this build.
    /// </summary>
    internal class DailyRewards : ScreenBase
    {
        public DailyRewards(MainGame owner)
            : base(owner)
        {
        }
    }
}
