using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;

namespace GUIEngine
{
    /// <summary>
    /// What text pages share: font, size, colours, shadow and alignment, and the text region the
    /// subclass measures. Width and Height follow the text; Alignment places it against Left/Top.
    /// </summary>
    public abstract class LabelBase : Page
    {
        /// <summary>
        /// The four colours of a label, set and read together.
        /// </summary>
        public struct FontColorSet
        {
            public Color color;
            public Color borderColor;
            public Color shadowColor;
            public Color highLightColor;
        }

        private int fontSize = 32;
        private int fontIndex;
        private Align alignment;

        protected int _textleft, _texttop, _textWidth, _textHeight;

        /// <summary>
        /// Set when the layout must be measured again; a new label starts unmeasured.
        /// </summary>
        protected bool _textDirty = true;

        public bool ComplexString;
        public bool Additive;
        public bool Italic;
        public bool DrawShadow;
        public Color BorderColor = Color.Black;
        public Color HighlightColor = Color.White;
        public Color ShadowColor = Color.Black;
        public Color ColorOfShadow = Color.Black;
        public Point ShadowPosition = new Point(2, 2);

        public int FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; this._textDirty = true; }
        }

        /// <summary>
        /// The index into Display.FontNames.
        /// </summary>
        public int FontIndex
        {
            get { return this.fontIndex; }
            set { this.fontIndex = value; this._textDirty = true; }
        }

        public Align Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; this._textDirty = true; }
        }

        public FontColorSet ColorSet
        {
            get { return new FontColorSet { color = this.Color, borderColor = this.BorderColor, shadowColor = this.ShadowColor, highLightColor = this.HighlightColor }; }
            set
            {
                this.Color = value.color;
                this.BorderColor = value.borderColor;
                this.ShadowColor = value.shadowColor;
                this.HighlightColor = value.highLightColor;
            }
        }

        /// <summary>
        /// The name of the label's font.
        /// </summary>
        public string GetFontIndex()
        {
            return Display.FontNames[this.fontIndex];
        }

        /// <summary>
        /// Measures the text when it changed, then updates the region.
        /// </summary>
        public abstract void UpdateTextRegion(Display display);

        /// <summary>
        /// Takes the measured text size as the page size and offsets the text from Left/Top by the
        /// alignment: centre columns by half the width, right ones by all of it, and likewise
        /// down the rows.
        /// </summary>
        protected void UpdateRegion()
        {
            this.Width = this._textWidth;
            this.Height = this._textHeight;
            int column = (int)this.alignment % 3;
            int row = (int)this.alignment / 3;
            this._textleft = -this._textWidth * column / 2;
            this._texttop = -this._textHeight * row / 2;
        }

        /// <summary>
        /// The font is stored by its ID (Display.GetFontID); an unknown ID reads as the first font.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            writer.Write(this.fontSize);
            writer.Write(Display.GetFontID(this.fontIndex));
            writer.Write((int)this.alignment);
            writer.Write(this.ComplexString);
            writer.Write(this.Additive);
            writer.Write(this.Italic);
            writer.Write(this.DrawShadow);
            writer.Write(this.BorderColor.PackedValue);
            writer.Write(this.HighlightColor.PackedValue);
            writer.Write(this.ShadowColor.PackedValue);
            writer.Write(this.ColorOfShadow.PackedValue);
            writer.Write(this.ShadowPosition.X);
            writer.Write(this.ShadowPosition.Y);
            base.Save(writer);
        }

        protected override void Load(BinaryReader reader, int version)
        {
            this.FontSize = reader.ReadInt32();
            this.FontIndex = System.Math.Max(0, Display.GetIndexByFontID(reader.ReadInt32()));
            this.Alignment = (Align)reader.ReadInt32();
            this.ComplexString = reader.ReadBoolean();
            this.Additive = reader.ReadBoolean();
            this.Italic = reader.ReadBoolean();
            this.DrawShadow = reader.ReadBoolean();
            this.BorderColor.PackedValue = reader.ReadUInt32();
            this.HighlightColor.PackedValue = reader.ReadUInt32();
            this.ShadowColor.PackedValue = reader.ReadUInt32();
            this.ColorOfShadow.PackedValue = reader.ReadUInt32();
            this.ShadowPosition = new Point(reader.ReadInt32(), reader.ReadInt32());
            base.Load(reader, version);
        }

        protected override void WriteXMLImpl(XmlWriter writer)
        {
            base.WriteXMLImpl(writer);
            WriteElement(writer, "FontSize", this.fontSize);
            WriteElement(writer, "FontID", Display.GetFontID(this.fontIndex));
            writer.WriteElementString("Alignment", this.alignment.ToString());
            WriteElement(writer, "ComplexString", this.ComplexString);
            WriteElement(writer, "Additive", this.Additive);
            WriteElement(writer, "Italic", this.Italic);
            WriteElement(writer, "DrawShadow", this.DrawShadow);
            WriteElement(writer, "BorderColor", this.BorderColor);
            WriteElement(writer, "HighlightColor", this.HighlightColor);
            WriteElement(writer, "ShadowColor", this.ShadowColor);
            WriteElement(writer, "ColorOfShadow", this.ColorOfShadow);
            WriteElement(writer, "ShadowX", this.ShadowPosition.X);
            WriteElement(writer, "ShadowY", this.ShadowPosition.Y);
        }

        protected override void Load(XmlNode node, int version)
        {
            this.FontSize = this.ReadInt(node, "FontSize", this.fontSize);
            this.FontIndex = System.Math.Max(0, Display.GetIndexByFontID(this.ReadInt(node, "FontID", Display.GetFontID(this.fontIndex))));
            string alignment = this.ReadString(node, "Alignment");
            this.Alignment = alignment == "" ? this.alignment : (Align)System.Enum.Parse(typeof(Align), alignment);
            this.ComplexString = this.ReadBool(node, "ComplexString", this.ComplexString);
            this.Additive = this.ReadBool(node, "Additive", this.Additive);
            this.Italic = this.ReadBool(node, "Italic", this.Italic);
            this.DrawShadow = this.ReadBool(node, "DrawShadow", this.DrawShadow);
            this.BorderColor = this.ReadColor(node, "BorderColor", this.BorderColor);
            this.HighlightColor = this.ReadColor(node, "HighlightColor", this.HighlightColor);
            this.ShadowColor = this.ReadColor(node, "ShadowColor", this.ShadowColor);
            this.ColorOfShadow = this.ReadColor(node, "ColorOfShadow", this.ColorOfShadow);
            this.ShadowPosition = new Point(this.ReadInt(node, "ShadowX", this.ShadowPosition.X), this.ReadInt(node, "ShadowY", this.ShadowPosition.Y));
            base.Load(node, version);
        }
    }
}
