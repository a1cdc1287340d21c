namespace Engine
{
    /// <summary>
    /// The game's resource manager, handed to each effect instance it creates.
    /// </summary>
    public class ResourceManager
    {
    }
}
