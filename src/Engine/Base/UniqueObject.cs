namespace Engine.Base
{
    /// <summary>
    /// The base of shared engine objects such as particle pool templates.
    /// </summary>
    public class UniqueObject
    {
    }
}
