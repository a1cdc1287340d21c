namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// The video menu's keys in IGameInput's numbering: A the A button (Z key), S Start (Enter),
    /// D the B button (X key), V Back (Backspace).
    /// </summary>
    public static class Keyboard
    {
        public static int A = 25;
        public static int S = 39;
        public static int D = 27;
        public static int V = 310;
    }
}
