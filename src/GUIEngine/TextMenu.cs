using System.Collections.Generic;

namespace GUIEngine
{
    /// <summary>
    /// A menu whose items are its children, each holding the label that names it; items can be
    /// disabled (drawn in DisableColor by the menu's owner).
    /// </summary>
    public class TextMenu : Page
    {
        private readonly List<int> disabledItems = new List<int>();

        public LabelBase.FontColorSet DisableColor;

        public int ItemCount
        {
            get { return this.ChildCount; }
        }

        /// <summary>
        /// The first Label in the item's subtree, or null.
        /// </summary>
        public Label GetLabel(int index)
        {
            return FindLabel(this.GetChild(index));
        }

        private static Label FindLabel(Page page)
        {
            for (int i = 0; i < page.ChildCount; i++)
            {
                Label label = page.GetChild(i) as Label ?? FindLabel(page.GetChild(i));
                if (label != null)
                {
                    return label;
                }
            }
            return null;
        }

        public bool IsEnable(int index)
        {
            return !this.disabledItems.Contains(index);
        }

        /// <summary>
        /// Enables or disables the item whose label has that name and returns its index; "" means
        /// every item and returns -1; an unknown name changes nothing and returns -2.
        /// </summary>
        public int SetEnable(string name, bool enable)
        {
            if (name == "")
            {
                this.disabledItems.Clear();
                for (int i = 0; !enable && i < this.ItemCount; i++)
                {
                    this.disabledItems.Add(i);
                }
                return -1;
            }
            for (int i = 0; i < this.ItemCount; i++)
            {
                Label label = this.GetLabel(i);
                if (label != null && label.Name == name)
                {
                    this.disabledItems.Remove(i);
                    if (!enable)
                    {
                        this.disabledItems.Add(i);
                    }
                    return i;
                }
            }
            return -2;
        }
    }
}
