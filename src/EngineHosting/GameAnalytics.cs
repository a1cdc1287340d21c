namespace EngineHosting
{
    /// <summary>
    /// Play analytics: the level being played and its chapter.
    /// </summary>
    public class GameAnalytics
    {
        public string LevelName { get; private set; }

        public string Chapter { get; private set; }

        public void SetLevelInfo(string levelName, string chapter)
        {
            this.LevelName = levelName;
            this.Chapter = chapter;
        }
    }
}
