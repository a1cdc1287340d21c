namespace Engine.Scene
{
    /// <summary>
    /// Creates a scene's visibility system; VisibilitySystemFactory registers creators by name.
    /// </summary>
    public interface IVisibilitySystemCreator
    {
    }

    /// <summary>
    /// The creator of the simple visibility system, registered by the factory at start.
    /// </summary>
    public class SimpleVisibilitySystemCreator : IVisibilitySystemCreator
    {
        public static readonly SimpleVisibilitySystemCreator Instance = new SimpleVisibilitySystemCreator();
    }
}
