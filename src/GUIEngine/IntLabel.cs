/*
 * Shows an integer, optionally as a clock time, with label styling. The Value and TimeFormat
 * setters mark the layout dirty. Draw calls UpdateTextRegion, which measures only then, scales the
 * size from 64-unit cells to FontSize and passes it to UpdateRegion for the alignment offset. Draw
 * then renders a shadow pass and the main text. Both file formats store the value and the flag
 * before the LabelBase and Page fields.
 */
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;

namespace GUIEngine
{
    /// <summary>
    /// A label showing a number through Display.DrawInt, or, with TimeFormat, the value as
    /// seconds in hours, minutes and seconds.
    /// </summary>
    public class IntLabel : LabelBase
    {
        private int value;
        private bool timeFormat;

        public int Value
        {
            get { return this.value; }
            set
            {
                // Only a real change marks the text for measuring, so setting the same value every
                // frame costs no remeasure.
                if (this.value != value)
                {
                    this.value = value;
                    this._textDirty = true;
                }
            }
        }

        public bool TimeFormat
        {
            get { return this.timeFormat; }
            set { this.timeFormat = value; this._textDirty = true; }
        }

        public override void UpdateTextRegion(Display display)
        {
            if (!this._textDirty)
            {
                return;
            }
            int width, height;
            if (this.timeFormat)
            {
                // The seconds are split into hours, minutes and seconds: 3725 gives 3725/3600 = 1,
                // 3725/60 % 60 = 2 and 3725 % 60 = 5.
                display.GetStringStandardLength(this.GetFontIndex(), display.GetTimeString(this.value / 3600, this.value / 60 % 60, this.value % 60).GetEnumerator(), out width, out height);
            }
            else
            {
                display.GetIntStandardLength(this.GetFontIndex(), this.value, out width, out height);
            }
            // The text is measured in cells of a 64 px font, then scaled: a width of 128 at
            // FontSize 32 gives 64 pixels, with integer division dropping any remainder.
            this._textWidth = width * this.FontSize / 64;
            this._textHeight = height * this.FontSize / 64;
            this._textDirty = false;
            this.UpdateRegion();
        }

        public override void Draw(Display display, float deltaTime)
        {
            if (!this.Visible)
            {
                return;
            }
            this.UpdateTextRegion(display);
            Point location = this.WorldLocation + new Point(this._textleft, this._texttop);
            Display.BlendMode mode = this.Additive ? Display.BlendMode.Additive : Display.BlendMode.Translucent;
            if (this.DrawShadow)
            {
                // The shadow pass uses ColorOfShadow with the label's own alpha, transparent
                // border, highlight and shadow colours, and an offset of ShadowPosition. It is
                // drawn first so the main text covers it.
                Color shadow = this.ColorOfShadow;
                shadow.A = this.Alpha;
                display.DrawInt(this.GetFontIndex(), this.value, shadow, Color.Transparent, Color.Transparent, Color.Transparent, location + this.ShadowPosition,
                    this.FontSize, mode, this.Italic, this.timeFormat, this.value / 3600, this.value / 60 % 60, this.value % 60);
            }
            display.DrawInt(this.GetFontIndex(), this.value, this.Color, this.BorderColor, this.HighlightColor, this.ShadowColor, location,
                this.FontSize, mode, this.Italic, this.timeFormat, this.value / 3600, this.value / 60 % 60, this.value % 60);
            base.Draw(display, deltaTime);
        }

        public override void Save(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write(this.value);
            writer.Write(this.timeFormat);
            base.Save(writer);
        }

        protected override void Load(BinaryReader reader, int version)
        {
            // Goes through the properties so the loaded label is measured again before its next
            // draw.
            this.Value = reader.ReadInt32();
            this.TimeFormat = reader.ReadBoolean();
            base.Load(reader, version);
        }

        protected override void WriteXMLImpl(XmlWriter writer)
        {
            base.WriteXMLImpl(writer);
            WriteElement(writer, "Value", this.value);
            WriteElement(writer, "TimeFormat", this.timeFormat);
        }

        protected override void Load(XmlNode node, int version)
        {
            this.Value = this.ReadInt(node, "Value", this.value);
            this.TimeFormat = this.ReadBool(node, "TimeFormat", this.timeFormat);
            base.Load(node, version);
        }
    }
}
