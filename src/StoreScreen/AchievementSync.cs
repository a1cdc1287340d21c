using Gameplay;

namespace StoreScreen
{
    /// <summary>
    /// The store screen, shown while its phase lasts.
    /// </summary>
    internal class AchievementSync : ScreenBase
    {
        public AchievementSync(MainGame owner)
            : base(owner)
        {
        }
    }
}
