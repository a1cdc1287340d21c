/*
 * Draws a whole texture stretched over the page's region. A texture handed in through SetImage
 * wins; otherwise File is looked up on the Display each frame. File is what the binary and XML
 * forms store, and setting it drops any SetImage texture, so loading a page replaces one.
 */
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace GUIEngine
{
    /// <summary>
    /// A page showing a whole texture over its region: one set with SetImage, else the UI
    /// texture named by File.
    /// </summary>
    public class StaticImage : Page
    {
        private string file = "";
        private Texture2D image;

        public string File
        {
            get { return this.file; }
            set { this.file = value; this.image = null; }
        }

        public void SetImage(Texture2D texture)
        {
            this.image = texture;
        }

        public override void Draw(Display display, float deltaTime)
        {
            if (!this.Visible)
            {
                return;
            }
            // With no SetImage texture and an empty File, nothing is drawn but the children.
            Texture2D texture = this.image ?? (this.file == "" ? null : display.GetTexture(this.file));
            if (texture != null)
            {
                display.DrawImage(this.Color, this.Region, texture, texture.Bounds, Display.BlendMode.Translucent);
            }
            base.Draw(display, deltaTime);
        }

        public override void Save(BinaryWriter writer)
        {
            // A format number of 1 goes ahead of the file name and the base page's data; Load
            // reads the fields back in the same order.
            writer.Write(1);
            writer.Write(this.file);
            base.Save(writer);
        }

        protected override void Load(BinaryReader reader, int version)
        {
            this.File = reader.ReadString();
            base.Load(reader, version);
        }

        protected override void WriteXMLImpl(XmlWriter writer)
        {
            base.WriteXMLImpl(writer);
            writer.WriteElementString("File", this.file);
        }

        protected override void Load(XmlNode node, int version)
        {
            this.File = this.ReadString(node, "File");
            base.Load(node, version);
        }
    }
}
