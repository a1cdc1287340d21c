/*
 * Draws a horizontal gauge from two pixel lengths and stores it in a page file. Draw fills a
 * ValueColor strip from the left edge and, when DeltaLength is positive, a DeltaColor strip right
 * after it, both as high as the page. It then lets Page.Draw advance animations and draw children
 * over them. The binary Save and Load must keep the same field order, while the XML pair reads
 * elements by name and keeps current values as defaults.
 */
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;

namespace GUIEngine
{
    /// <summary>
    /// A gauge: from its left edge ValueLength pixels in ValueColor, then DeltaLength pixels in
    /// DeltaColor (the part just lost), over its height.
    /// </summary>
    public class Bar : Page
    {
        public int ValueLength;
        public int DeltaLength;
        public Color ValueColor = Color.White;
        public Color DeltaColor = Color.White;

        public override void Draw(Display display, float deltaTime)
        {
            if (!this.Visible)
            {
                return;
            }
            Rectangle region = this.Region;
            display.DrawRectange(this.ValueColor, new Rectangle(region.X, region.Y, this.ValueLength, region.Height), Display.BlendMode.Translucent, null);
            if (this.DeltaLength > 0)
            {
                // The delta strip starts where the value strip ends: with region X 10, ValueLength
                // 60 and DeltaLength 20 it spans x 70 to 90.
                display.DrawRectange(this.DeltaColor, new Rectangle(region.X + this.ValueLength, region.Y, this.DeltaLength, region.Height), Display.BlendMode.Translucent, null);
            }
            base.Draw(display, deltaTime);
        }

        public override void Save(BinaryWriter writer)
        {
            // The version goes before Bar's fields. Because Bar overrides Save, Page.Save sees a
            // derived declaring type and does not write a second version, and ReadRecord consumes
            // this number before calling Load.
            writer.Write(1);
            writer.Write(this.ValueLength);
            writer.Write(this.DeltaLength);
            writer.Write(this.ValueColor.PackedValue);
            writer.Write(this.DeltaColor.PackedValue);
            base.Save(writer);
        }

        protected override void Load(BinaryReader reader, int version)
        {
            // Reads in exactly the order Save wrote: the two lengths, the two packed colours, then
            // the base fields.
            this.ValueLength = reader.ReadInt32();
            this.DeltaLength = reader.ReadInt32();
            this.ValueColor.PackedValue = reader.ReadUInt32();
            this.DeltaColor.PackedValue = reader.ReadUInt32();
            base.Load(reader, version);
        }

        protected override void WriteXMLImpl(XmlWriter writer)
        {
            base.WriteXMLImpl(writer);
            WriteElement(writer, "ValueLength", this.ValueLength);
            WriteElement(writer, "DeltaLength", this.DeltaLength);
            WriteElement(writer, "ValueColor", this.ValueColor);
            WriteElement(writer, "DeltaColor", this.DeltaColor);
        }

        protected override void Load(XmlNode node, int version)
        {
            this.ValueLength = this.ReadInt(node, "ValueLength", this.ValueLength);
            this.DeltaLength = this.ReadInt(node, "DeltaLength", this.DeltaLength);
            this.ValueColor = this.ReadColor(node, "ValueColor", this.ValueColor);
            this.DeltaColor = this.ReadColor(node, "DeltaColor", this.DeltaColor);
            base.Load(node, version);
        }
    }
}
