namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// A slot of VibrationController.Pads: slot 0 reads the first player's pad, as does Player1.
    /// </summary>
    public enum PadIndex
    {
        Shared,
        Player1,
        Player2,
    }
}
