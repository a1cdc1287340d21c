namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Where the game's content lies, relative to the program's folder (joined to file names by
    /// plain concatenation).
    /// </summary>
    public static class GlobalSettings
    {
        public static string BasePath = "Content/";
    }
}
