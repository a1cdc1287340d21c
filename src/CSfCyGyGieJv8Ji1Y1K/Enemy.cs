using Microsoft.Xna.Framework;
using GUIEngine;

namespace CSfCyGyGieJv8Ji1Y1K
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
        public float d6SeoJ3yWVt;
        public float NhKeoU0ARUR;

        /// <summary>
        /// The label's font size at rest and selected.
        /// </summary>
        public float qgCeolZ1Was;
        public float JEEeoVGH2Hu;

        /// <summary>
        /// The item background's colour at rest and selected.
        /// </summary>
        public Vector4 mAeeoYhjYId;
        public Vector4 BAteosB6pmo;

        /// <summary>
        /// The item background's region (x, y, width, height) at rest and selected.
        /// </summary>
        public Vector4 esseoERY4kU;
        public Vector4 rBFeoiseQ2Q;

        /// <summary>
        /// The label's colours at rest and selected.
        /// </summary>
        public LabelBase.FontColorSet Y2Xeo9JZfi5;
        public LabelBase.FontColorSet comeor6Mj0Z;
    }
}
