namespace GUIEngine.AnimationControl
{
    /// <summary>
    /// Holds the running animation controls and advances them; a control leaves it on Dispose.
    /// </summary>
    public interface IAnimationControlManager
    {
        void AddControl(AnimationControl control);

        void RemoveControl(AnimationControl control);
    }
}
