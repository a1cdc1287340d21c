namespace SGltGKQuPcKA1NL5AQ5
{
    /// <summary>
    /// The running game's counters that outlive one battle: the clones made so far.
    /// </summary>
    internal class GameSession
    {
        private static readonly GameSession instance = new GameSession();

        public int CloneCount;

        public static GameSession WJ6NOfFAVr()
        {
            return instance;
        }

        public void wx3Nf7CUru()
        {
            this.CloneCount++;
        }
    }
}
