namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// How a character's motion plays: repeating, or once and holding the last frame.
    /// </summary>
    public enum PlayMode
    {
        Loop,
        Once,
    }
}
