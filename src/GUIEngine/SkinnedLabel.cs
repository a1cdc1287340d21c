namespace GUIEngine
{
    /// <summary>
    /// A label of the skinned pages; it lays out, draws and is stored as a Label.
    /// </summary>
    public class SkinnedLabel : Label
    {
    }

    /// <summary>
    /// A number label of the skinned pages; it draws and is stored as an IntLabel.
    /// </summary>
    public class SkinnedIntLabel : IntLabel
    {
    }
}
