namespace Engine.Base
{
    /// <summary>
    /// The engine's random type, named by particle actions' aliases; random numbers come from FastFunctions.
    /// </summary>
    public class Random
    {
    }
}
