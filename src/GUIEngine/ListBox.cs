namespace GUIEngine
{
    /// <summary>
    /// A list page (the save-slot and level lists); its rows are its children.
    /// </summary>
    public class ListBox : Page
    {
    }
}
