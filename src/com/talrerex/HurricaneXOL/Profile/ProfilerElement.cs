namespace com.talrerex.HurricaneXOL.Profile
{
    /// <summary>
    /// One timed section; TotalTicks holds its milliseconds in the last frame.
    /// </summary>
    public class ProfilerElement
    {
        public string Name;
        public float TotalTicks;
        public long StartTimestamp;
    }
}
