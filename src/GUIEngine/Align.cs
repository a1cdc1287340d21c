namespace GUIEngine
{
    /// <summary>
    /// Where a label's text sits against its Left/Top anchor.
    /// </summary>
    public enum Align
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }
}
