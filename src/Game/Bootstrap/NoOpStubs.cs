namespace Game.Bootstrap
{
    /// <summary>
    /// The warm-up that each state's constructor runs first; it has nothing to do.
    /// </summary>
    internal static class NoOpStubs
    {
        public static void Warmup()
        {
        }
    }
}
