namespace GUIEngine.AnimationControl
{
    /// <summary>
    /// Animations run one after another (the HUD keeps two; it starts its animations by name
    /// through Page.RunAnimation).
    /// </summary>
    public class AnimationChain
    {
    }
}
