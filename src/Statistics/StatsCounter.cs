using Gameplay;

namespace Statistics
{
    /// <summary>
    /// The statistics screen: the story and challenge totals of the level records.
    /// </summary>
    internal class StatsCounter : ScreenBase
    {
        public StatsCounter(MainGame owner)
            : base(owner)
        {
        }

        public int StoryTotal { get; private set; }

        public int ChallengeTotal { get; private set; }

        public void Refresh()
        {
            this.StoryTotal = this.Owner.StoryTotalScore;
            this.ChallengeTotal = this.Owner.ChallengeTotalScore;
        }
    }
}
