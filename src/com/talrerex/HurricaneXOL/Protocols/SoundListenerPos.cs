namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Where the sound listener is placed; the host keeps it and nothing reads into it.
    /// </summary>
    public class SoundListenerPos
    {
    }
}
