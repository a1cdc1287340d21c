using Gameplay;

namespace LanguageSelect
{
    /// <summary>
    /// The language screen, shown when its phase is entered.
    /// </summary>
    internal class LeaderboardClient : ScreenBase
    {
        public LeaderboardClient(MainGame owner)
            : base(owner)
        {
        }
    }
}
