namespace AppHost
{
    /// <summary>
    /// The game's service hub, one per process; each area adds its members in its own
    /// GameContext.&lt;Area&gt;.cs.
    /// </summary>
    public partial class GameContext
    {
        private static readonly GameContext instance = new GameContext();

        public static GameContext GetInstance()
        {
            return instance;
        }
    }
}
