/*
 * Draws a region of a texture as a GUI page, optionally stepping through a horizontal strip of
 * animation frames, and stores its settings in both a binary and an XML form. The texture comes
 * from SetImage when one was given, otherwise from the display by file name. Draw advances the
 * page's own play clock on each visible frame and shifts a copy of the source rectangle by whole
 * frame widths before drawing, then lets the base page draw.
 */
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GUIEngine
{
    /// <summary>
    /// A page showing part of a texture (SrcRegion; empty means all of it) with a blend mode, as
    /// a strip of Frames frames side by side, each shown FramePlayTime seconds.
    /// </summary>
    public class AdvancedImage : Page
    {
        /// <summary>
        /// BLACK draws the image as it is, SRCONLY through the gray look.
        /// </summary>
        public enum ERenderMode
        {
            BLACK,
            SRCONLY,
        }

        private string file = "";
        private Texture2D image;
        private float playTime;

        public Rectangle SrcRegion;
        public Display.BlendMode BlendMode = Display.BlendMode.Translucent;
        public int Frames = 1;
        public float FramePlayTime;
        public ERenderMode RenderMode;

        public string File
        {
            get { return this.file; }
            // Dropping the held image makes a texture passed to SetImage give way to the new file
            // name on the next draw.
            set { this.file = value; this.image = null; }
        }

        public void SetImage(Texture2D texture)
        {
            this.image = texture;
        }

        protected virtual Texture2D GetTexture(Display display)
        {
            // With no image and no file name there is no texture, so Draw skips the image but
            // still draws the base page.
            return this.image ?? (this.file == "" ? null : display.GetTexture(this.file));
        }

        public override void Draw(Display display, float deltaTime)
        {
            if (!this.Visible)
            {
                return;
            }
            Texture2D texture = this.GetTexture(display);
            if (texture != null)
            {
                Rectangle source = this.SrcRegion;
                // Animation needs more than one frame and a positive frame time; otherwise
                // SrcRegion is drawn as set and playTime stays still.
                if (this.Frames > 1 && this.FramePlayTime > 0)
                {
                    this.playTime += deltaTime;
                    // With Frames 4, FramePlayTime 0.25 and a 32-wide region, playTime 0.6 gives
                    // frame 2, so X moves by 64; at 1.1 the index 4 wraps to frame 0. Only the
                    // local copy moves, so SrcRegion keeps its first-frame position.
                    source.X += (int)(this.playTime / this.FramePlayTime) % this.Frames * source.Width;
                }
                if (this.RenderMode == ERenderMode.SRCONLY)
                {
                    display.DrawGrayImageEx(this.Color, this.Region, texture, source, 0f, this.BlendMode, ImageEffect.None);
                }
                else
                {
                    display.DrawImageEx(this.Color, this.Region, texture, source, 0f, this.BlendMode, ImageEffect.None);
                }
            }
            base.Draw(display, deltaTime);
        }

        public override void Save(BinaryWriter writer)
        {
            // Fields are written here, then the base page's, in the order Load reads them back;
            // RenderMode is in neither saved form.
            writer.Write(1);
            writer.Write(this.file);
            writer.Write(this.SrcRegion.X);
            writer.Write(this.SrcRegion.Y);
            writer.Write(this.SrcRegion.Width);
            writer.Write(this.SrcRegion.Height);
            writer.Write((int)this.BlendMode);
            writer.Write(this.Frames);
            writer.Write(this.FramePlayTime);
            base.Save(writer);
        }

        protected override void Load(BinaryReader reader, int version)
        {
            this.File = reader.ReadString();
            // C# evaluates the arguments left to right, so the four reads land in X, Y, Width,
            // Height as written.
            this.SrcRegion = new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
            this.BlendMode = (Display.BlendMode)reader.ReadInt32();
            this.Frames = reader.ReadInt32();
            this.FramePlayTime = reader.ReadSingle();
            base.Load(reader, version);
        }

        protected override void WriteXMLImpl(XmlWriter writer)
        {
            base.WriteXMLImpl(writer);
            writer.WriteElementString("File", this.file);
            writer.WriteElementString("SrcRegion", string.Format("{0} {1} {2} {3}", this.SrcRegion.X, this.SrcRegion.Y, this.SrcRegion.Width, this.SrcRegion.Height));
            writer.WriteElementString("BlendMode", this.BlendMode.ToString());
            WriteElement(writer, "Frames", this.Frames);
            writer.WriteElementString("FramePlayTime", XmlConvert.ToString(this.FramePlayTime));
        }

        protected override void Load(XmlNode node, int version)
        {
            this.File = this.ReadString(node, "File");
            // The element holds "X Y W H" as Save's XML form writes it; each part is truncated to
            // an int.
            Vector4 source = Engine.Base.Utility.GetVector4FromString(this.ReadString(node, "SrcRegion"));
            this.SrcRegion = new Rectangle((int)source.X, (int)source.Y, (int)source.Z, (int)source.W);
            string blendMode = this.ReadString(node, "BlendMode");
            // An empty element keeps the current value; an unknown name makes Enum.Parse throw.
            this.BlendMode = blendMode == "" ? this.BlendMode : (Display.BlendMode)System.Enum.Parse(typeof(Display.BlendMode), blendMode);
            this.Frames = this.ReadInt(node, "Frames", this.Frames);
            string framePlayTime = this.ReadString(node, "FramePlayTime");
            this.FramePlayTime = framePlayTime == "" ? this.FramePlayTime : XmlConvert.ToSingle(framePlayTime);
            base.Load(node, version);
        }
    }
}
