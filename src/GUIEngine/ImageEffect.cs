namespace GUIEngine
{
    /// <summary>
    /// How an image is mirrored; the first three values equal SpriteEffects', FlipCenter mirrors
    /// both ways.
    /// </summary>
    public enum ImageEffect
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2,
        FlipCenter = 3,
    }
}
