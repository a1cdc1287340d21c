namespace Engine.Scene
{
    /// <summary>
    /// The engine's action type, named by particle actions' aliases; nothing uses it.
    /// </summary>
    public class Action
    {
    }
}
