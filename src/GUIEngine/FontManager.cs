using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Engine;

namespace GUIEngine
{
    /// <summary>
    /// The fonts by name and the inline images of label markup. A font named T is read from
    /// Content/ui/T.png and its table Content/ui/T.txt: a line "code startX startY width height"
    /// per glyph, and "[name] startX startY srcwidth srcheight width height num frameTime" per image.
    /// </summary>
    public class FontManager
    {
        /// <summary>
        /// An inline image: its region in the texture, its size in 64-unit cells, and its frames
        /// (frameTime in milliseconds).
        /// </summary>
        public class ImageInfo
        {
            public Texture2D ptexture;
            public int startX;
            public int startY;
            public int srcwidth;
            public int srcheight;
            public int width;
            public int height;
            public int num;
            public int frameTime;
        }

        private readonly Engine.ResourceManager resources;
        private readonly List<string> names = new List<string>();
        private readonly Dictionary<string, FontEx> fonts = new Dictionary<string, FontEx>();
        private readonly Dictionary<string, ImageInfo> images = new Dictionary<string, ImageInfo>();

        public FontManager(Engine.ResourceManager resources)
        {
            this.resources = resources;
        }

        /// <summary>
        /// Points the font at another texture and table, adding it when new; LoadTexture reads them.
        /// </summary>
        public void ChangeFont(string fontName, string textureName)
        {
            if (!this.fonts.ContainsKey(fontName))
            {
                this.names.Add(fontName);
            }
            this.fonts[fontName] = new FontEx(textureName);
        }

        public void RemoveFont(string fontName)
        {
            this.names.Remove(fontName);
            this.fonts.Remove(fontName);
        }

        /// <summary>
        /// Loads every font's texture and glyph table; a missing texture or table leaves the font
        /// without glyphs.
        /// </summary>
        public void LoadTexture()
        {
            this.images.Clear();
            foreach (FontEx font in this.fonts.Values)
            {
                Engine.ResourceManager.ManagerTexture texture = this.resources.GetTextureByName(
                    FileSystem.Instance.GetUITexPathRelative(font.TextureName + ".png"), null);
                using (Stream stream = FileSystem.Instance.LoadUIStream(font.TextureName + ".txt"))
                {
                    if (texture != null && stream != null)
                    {
                        this.ReadTable(font, (Texture2D)texture.texture, new StreamReader(stream));
                    }
                }
            }
        }

        private void ReadTable(FontEx font, Texture2D texture, StreamReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                int[] values = Array.ConvertAll(parts, part => part.StartsWith("[") ? 0 : int.Parse(part, CultureInfo.InvariantCulture));
                if (parts[0].StartsWith("["))
                {
                    this.images[parts[0].Trim('[', ']')] = new ImageInfo
                    {
                        ptexture = texture, startX = values[1], startY = values[2], srcwidth = values[3], srcheight = values[4],
                        width = values[5], height = values[6], num = values[7], frameTime = values[8],
                    };
                }
                else
                {
                    font.SetCharinfo(values[0], new FontEx.CharInfo
                    {
                        startX = values[1], startY = values[2], width = values[3], height = values[4], ptexture = texture,
                    });
                }
            }
        }

        /// <summary>
        /// The named font, or the first one when there is no font of that name.
        /// </summary>
        public FontEx GetFont(string fontName)
        {
            FontEx font;
            return this.fonts.TryGetValue(fontName, out font) ? font : this.fonts[this.names[0]];
        }

        /// <summary>
        /// The inline image of that name, or null.
        /// </summary>
        public ImageInfo GetImageInfo(string name)
        {
            ImageInfo info;
            return this.images.TryGetValue(name, out info) ? info : null;
        }
    }
}
