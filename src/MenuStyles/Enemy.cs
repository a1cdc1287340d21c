using Microsoft.Xna.Framework;
using GUIEngine;

namespace MenuStyles
{
    /// <summary>
    /// A menu's look (chosen by the menu's TagInt): each value at rest and when its item is
    /// selected, eased between by the menu animation.
    /// </summary>
    internal class Enemy
    {
        /// <summary>
        /// The label's left at rest and selected.
        /// </summary>
        public float LabelLeftAtRest;
        public float LabelLeftSelected;

        /// <summary>
        /// The label's font size at rest and selected.
        /// </summary>
        public float FontSizeAtRest;
        public float FontSizeSelected;

        /// <summary>
        /// The item background's colour at rest and selected.
        /// </summary>
        public Vector4 BackgroundColorAtRest;
        public Vector4 BackgroundColorSelected;

        /// <summary>
        /// The item background's region (x, y, width, height) at rest and selected.
        /// </summary>
        public Vector4 BackgroundRegionAtRest;
        public Vector4 BackgroundRegionSelected;

        /// <summary>
        /// The label's colours at rest and selected.
        /// </summary>
        public LabelBase.FontColorSet LabelColorsAtRest;
        public LabelBase.FontColorSet LabelColorsSelected;
    }
}
