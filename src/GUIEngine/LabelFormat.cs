using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GUIEngine
{
    /// <summary>
    /// A named text style for label markup: each value replaces the label's own only when its
    /// change flag is set.
    /// </summary>
    public class LabelFormat
    {
        /// <summary>
        /// The styles by name.
        /// </summary>
        public static readonly Dictionary<string, LabelFormat> Formats = new Dictionary<string, LabelFormat>();

        public bool sizechange;
        public int size;
        public bool colorchange;
        public Color color;
        public bool highlightchange;
        public Color highLightColor;
        public bool borderchange;
        public Color borderColor;

        /// <summary>
        /// The style registered under the name, or null.
        /// </summary>
        public static LabelFormat GetLabelFormat(string name)
        {
            LabelFormat format;
            return Formats.TryGetValue(name, out format) ? format : null;
        }
    }
}
