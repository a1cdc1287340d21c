namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// How a level is entered: first time, already cleared, or replayed normally.
    /// </summary>
    public enum StageState
    {
        stageNew,
        stageClear,
        stageNormal,
    }
}
