using Gameplay;

namespace GvkcFGc2eeyGJ60xQbI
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
