namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Set-only Alpha and Size mean a caller cannot read back the current values.
    /// </summary>
    public interface IDynamicScore
    {
        /// <summary>
        /// Sets alpha value of this background image.
        /// </summary>
        float Alpha { set; }
        /// <summary>
        /// Sets size value of this background image.
        /// </summary>
        float Size { set; }
        /// <summary>
        /// Sets location of handle of this user interface.
        /// </summary>
        void SetLocation(int X, int Y);
        /// <summary>
        /// Releases all the contents.
        /// </summary>
        void Release();
    }
}
