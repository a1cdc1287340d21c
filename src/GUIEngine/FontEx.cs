using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace GUIEngine
{
    /// <summary>
    /// A bitmap font: each character's source rectangle in a texture rasterised at 64 px line
    /// height, so a glyph's width is also its advance in 64-unit cells.
    /// </summary>
    public class FontEx
    {
        /// <summary>
        /// One glyph: its source rectangle in texels and the texture holding it.
        /// </summary>
        public class CharInfo
        {
            public int startX;
            public int startY;
            public int width;
            public int height;
            public Texture2D ptexture;
        }

        private readonly Dictionary<int, CharInfo> chars = new Dictionary<int, CharInfo>();

        /// <summary>
        /// The base name of the texture and glyph table the font is loaded from.
        /// </summary>
        public string TextureName;

        public FontEx(string textureName)
        {
            this.TextureName = textureName;
        }

        /// <summary>
        /// The glyph of a character code, or null when the font has none.
        /// </summary>
        public CharInfo GetCharinfo(int c)
        {
            CharInfo info;
            return this.chars.TryGetValue(c, out info) ? info : null;
        }

        public void SetCharinfo(int c, CharInfo info)
        {
            this.chars[c] = info;
        }
    }
}
