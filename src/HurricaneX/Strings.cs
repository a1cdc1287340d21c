namespace HurricaneX
{
    /// <summary>
    /// Messages the game shows outside the language tables.
    /// </summary>
    public static class Strings
    {
        public static string MSG_SaveFailed = "Save failed";
        public static string MSG_LoaingChapter_Prepare = "Loading";
    }
}
