namespace com.talrerex.HurricaneXOL.Protocols.Server
{
    /// <summary>
    /// The server side of chat; the game has none to reach, so starting it is a no-op.
    /// </summary>
    public static class ChatUseServer
    {
        public static void Init()
        {
        }
    }
}
