namespace SessionCounters
{
    /// <summary>
    /// The running game's counters that outlive one battle: the clones made so far.
    /// </summary>
    internal class GameSession
    {
        private static readonly GameSession instance = new GameSession();

        public int CloneCount;

        public static GameSession GetRunningSession()
        {
            return instance;
        }

        public void RecordClone()
        {
            this.CloneCount++;
        }
    }
}
