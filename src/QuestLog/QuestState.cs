using Gameplay;

namespace QuestLog
{
    /// <summary>
    /// The quest log screen; it has no page in this build.
    /// </summary>
    internal class QuestState : ScreenBase
    {
        public QuestState(MainGame owner)
            : base(owner)
        {
        }
    }
}
