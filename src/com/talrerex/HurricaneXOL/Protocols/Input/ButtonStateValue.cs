namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    /// <summary>
    /// The state a fight pad's button is in this frame (VibrationController.UpdateInput).
    /// </summary>
    public enum ButtonStateValue
    {
        None,
        Press,
        DoubleTap,
        Hold,
        Release,
    }
}
