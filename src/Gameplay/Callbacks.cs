namespace Gameplay
{
    /// <summary>
    /// The callback a scene change, cutscene or menu calls when it is done.
    /// </summary>
    public static class Callbacks
    {
        public delegate void ActionHandler(object state);
    }
}
