namespace GUIEngine
{
    /// <summary>
    /// Element names shared by the page file readers and writers.
    /// </summary>
    public static class ConstString
    {
        public const string Text = "Text";
    }
}
