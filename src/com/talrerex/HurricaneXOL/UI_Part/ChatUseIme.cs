namespace com.talrerex.HurricaneXOL.UI_Part
{
    /// <summary>
    /// Text input for chat through the system input method; nothing reads chat text, so
    /// starting it is a no-op.
    /// </summary>
    public static class ChatUseIme
    {
        public static void Init()
        {
        }
    }
}
