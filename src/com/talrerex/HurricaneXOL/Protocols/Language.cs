namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// The game's text languages.
    /// </summary>
    public enum Language
    {
        English,
        Simplified_Chinese,
        Traditional_Chinese,
    }
}
