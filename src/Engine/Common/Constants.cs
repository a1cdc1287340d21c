namespace Engine.Common
{
    /// <summary>
    /// The engine's shared constants (MainGame names the class; it reads none).
    /// </summary>
    public static class Constants
    {
    }
}
