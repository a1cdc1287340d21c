/*
 * Lays out and draws a label's text, which may contain line breaks, style runs started by '^' and
 * ended by ':', and inline images written as '[name]' or '[name:scale]'. Setting Text marks the
 * layout dirty. Draw then calls UpdateTextRegion, which rebuilds only while dirty:
 * PreparingDrawStringInfo cuts the text into positioned text runs and image sub-pages, and their
 * union sets the text size and region. Draw paints an optional shadow pass, then the runs, then
 * the image pages, and finally the base class. Pixel offsets are at the current FontSize, while
 * the display measures text at a standard size of 64, so measurements are scaled by FontSize / 64.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Runtime.CompilerServices;
#endregion

namespace GUIEngine
{
    /// <summary>
    /// displays single-line text
    /// </summary>
    public class Label : LabelBase
    {
        // protected
        protected class DrawstringInfo
        {
            /// <summary>
            /// Pixel offsets from the text origin, with _textleft and _texttop added at draw time;
            /// starty is later shifted to center or bottom-align the run within its line.
            /// </summary>
            public int startx;
            public int starty;
            /// <summary>
            /// The run's literal characters, with the markup characters removed.
            /// </summary>
            public string _text;
            /// <summary>
            /// True only for runs whose style name resolved to a LabelFormat; drawing then uses the
            /// run's own size and colors instead of the label's.
            /// </summary>
            public bool useStyle;
            /// <summary>
            /// Font size of the run; runs cut at a line break leave it 0, and line centering treats
            /// 0 as FontSize.
            /// </summary>
            public int size;
            public Color _color;
            public Color _highlightcolor;
            public Color _bodercolor;
        }
        /// <summary>
        /// Places one inline image page within the text layout.
        /// </summary>
        protected class SubPageInfo
        {
            public int startx;
            public int starty;
            /// <summary>
            /// Image size after the markup scale, in standard units; it is multiplied by FontSize /
            /// 64 wherever it affects pixel layout.
            /// </summary>
            public int width;
            public int height;
            public int srcwidth;
            public int srcheight;
            /// <summary>
            /// The page drawn in this slot; Draw resets its region, location and alpha on every
            /// frame.
            /// </summary>
            public Page thepage;
        }

        private string _text;

        /// <summary>
        /// Assigning a different string sets _textDirty, so the next UpdateTextRegion parses the
        /// markup again; assigning an equal string keeps the cached layout.
        /// </summary>
        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _text; }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                if (_text != value)
                {
                    _text = value;
                    _textDirty = true;
                }
            }
        }

        // private
        private CharEnumerator strenum;
        /// <summary>
        /// Emptied and refilled by PreparingDrawStringInfo each time the layout is rebuilt.
        /// </summary>
        private List<SubPageInfo> subpages;

        private List<DrawstringInfo> drawstring;

        /// <summary>
        /// Base properties are copied first; a source that is not a Label stops there, otherwise
        /// its text and character enumerator are taken as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CopyProperties(Page page)
        {
            base.CopyProperties(page);

            Label label = page as Label;
            if (label == null)
            {
                return;
            }
            _text = label.Text;

            strenum = label.strenum;

        }

        /// <summary>
        /// constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Label()
        {
            // Starts with placeholder text and markup parsing on, so Draw goes through the run
            // lists instead of drawing _text in one call.
            _text = "Default";

            subpages = new List<SubPageInfo>();
            drawstring = new List<DrawstringInfo>();

            // The name is "Label" followed by the number that r.Next(9999) returns.
            Name = String.Format("Label{0}", r.Next(9999));

            ComplexString = true;
        }

        // methods
        /// <summary>
        /// draw method
        /// </summary>
        /// <param name="display">The display surface</param>
        /// <param name="deltaTime">Time that has passed update calls</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Draw(Display display, float deltaTime)
        {
            if (!Visible)
            {
                return;
            }

            // Rebuilds the layout only when the text has changed, so on most frames this returns
            // at once.
            UpdateTextRegion(display);
            // Plain mode draws the whole string at WorldLocation; a rebuild in this mode leaves
            // the run lists empty, so the loops below add nothing.
            if (!ComplexString)
            {
                display.DrawString(GetFontIndex(), _text, Color, BorderColor, HighlightColor, ShadowColor, new Point(WorldLocation.X, WorldLocation.Y), FontSize, Additive ? Display.BlendMode.Additive : Display.BlendMode.Translucent,Italic);
            }

            // The shadow pass comes first so the text covers it; each run is offset by
            // ShadowPosition and drawn in ColorOfShadow at the label's Alpha, with transparent
            // border and highlight.
            if (DrawShadow)
            {
                foreach (DrawstringInfo drawstringinfo in drawstring)
                {
                    Color shadowcolor = ColorOfShadow;
                    if (drawstringinfo.useStyle)
                    {
                        // Copies the label color's alpha into the styled run's stored color; the
                        // change stays in the run and also applies in the main pass.
                        drawstringinfo._color.A = Color.A;
                        shadowcolor.A = Alpha;
                        Point p = Point.Zero;
                        p.X = WorldLocation.X + drawstringinfo.startx+_textleft + ShadowPosition.X;
                        p.Y = WorldLocation.Y + drawstringinfo.starty+_texttop + ShadowPosition.Y;
                        display.DrawString(GetFontIndex(), drawstringinfo._text, shadowcolor, Color.Transparent, Color.Transparent, Color.Transparent, p, drawstringinfo.size, Additive ? Display.BlendMode.Additive : Display.BlendMode.Translucent, Italic);
                    }
                    else
                    {
                        shadowcolor.A = Alpha;
                        Point p = Point.Zero;
                        p.X = WorldLocation.X + drawstringinfo.startx+_textleft + ShadowPosition.X;
                        p.Y = WorldLocation.Y + drawstringinfo.starty+_texttop + ShadowPosition.Y;
                        display.DrawString(GetFontIndex(), drawstringinfo._text, shadowcolor, Color.Transparent, Color.Transparent, Color.Transparent, p, FontSize, Additive ? Display.BlendMode.Additive : Display.BlendMode.Translucent, Italic);
                    }
                }
            }
            // Styled runs keep their own colors and size; all other runs use the label's colors
            // and FontSize.
            foreach (DrawstringInfo drawstringinfo in drawstring)
            {
                if (drawstringinfo.useStyle)
                {
                    drawstringinfo._color.A = Color.A;
                    display.DrawString(GetFontIndex(), drawstringinfo._text, drawstringinfo._color, drawstringinfo._bodercolor, drawstringinfo._highlightcolor, ShadowColor, new Point(WorldLocation.X + drawstringinfo.startx + _textleft, WorldLocation.Y + drawstringinfo.starty + _texttop), drawstringinfo.size, Additive ? Display.BlendMode.Additive : Display.BlendMode.Translucent,Italic);
                }
                else
                {
                    display.DrawString(GetFontIndex(), drawstringinfo._text, Color, BorderColor, HighlightColor, ShadowColor, new Point(WorldLocation.X + drawstringinfo.startx + _textleft, WorldLocation.Y + drawstringinfo.starty + _texttop), FontSize, Additive ? Display.BlendMode.Additive : Display.BlendMode.Translucent,Italic);
                }
            }

            // Image pages are placed again on every frame from the label's current WorldLocation,
            // so moving the label moves them. LocalRegion scales starty, width and height by
            // FontSize / 64, while WorldLocation uses the stored pixel offsets plus the text
            // offset.
            foreach (SubPageInfo info in subpages)
            {
                info.thepage.LocalRegion = new Rectangle(WorldLocation.X + info.startx, WorldLocation.Y + info.starty * FontSize / 64, info.width * FontSize / 64, info.height * FontSize / 64);
                info.thepage.WorldLocation = new Point(WorldLocation.X + info.startx + _textleft, WorldLocation.Y + info.starty + _texttop);
                info.thepage.Alpha = Alpha;
                info.thepage.Draw(display, deltaTime);
            }

            // Base drawing runs last, after the text and the images.
            base.Draw(display, deltaTime);
        }

        /// <summary>
        /// Walks _text one character at a time and cuts it into runs at markup characters. position
        /// marks the start of text not yet emitted, l is the running x in pixels, linestart is the
        /// current line's top, and line is the tallest height seen on this line, starting at
        /// FontSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreparingDrawStringInfo(Display display)
        {
            drawstring.Clear();
            subpages.Clear();
            // Plain mode leaves both lists empty.
            if (!ComplexString)
            {
                return;
            }
            int position = 0;
            int l = 0;
            int line = FontSize;
            int linestart = 0;
            for (int i = 0; i < _text.Length; i++)
            {
                string tempstr = _text.Substring(i, 1);

                // A line break emits the pending text, centers everything on this line vertically,
                // and moves linestart down by the line's height. Example: with FontSize 32 and a
                // line grown to 48 by a larger style run, a size-32 run lands at linestart + (48 -
                // 32) / 2 = linestart + 8.
                if (tempstr == "\n")
                {
                    // add string before change line
                    DrawstringInfo info = new DrawstringInfo();
                    info._text = _text.Substring(position, i - position);
                    info.startx = l;
                    info.starty = linestart;
                    drawstring.Add(info);

                    l = 0;
                    position = i;
                    // Skips the newline character itself.
                    position++;

                    // Entries are matched by starty == linestart, meaning those still unadjusted
                    // on the current line.
                    foreach (DrawstringInfo temp in drawstring)
                    {
                        if (temp.starty == linestart)
                        {
                            if (temp.size == 0)
                            {
                                temp.starty = linestart + (line - FontSize) / 2;
                            }
                            else
                            {
                                temp.starty = linestart + (line - temp.size) / 2;
                            }
                        }

                    }

                    foreach (SubPageInfo temp in subpages)
                    {

                        if (temp.starty == linestart)
                        {
                            // Image height is in standard units, so it is scaled to pixels before
                            // centering.
                            temp.starty = linestart + (line - temp.height * FontSize / 64) / 2;
                        }

                    }

                    linestart += line;
                    // The next line starts again at the default height.
                    line = FontSize;
                    continue;
                }
                // '^' first emits and measures the plain text before it to advance l. Measurement
                // is at the standard size, hence width * FontSize / 64: a standard width of 128 at
                // FontSize 32 advances l by 64.
                if (tempstr == "^")//change style, need :
                {
                    DrawstringInfo info = new DrawstringInfo();
                    info._text = _text.Substring(position, i - position);
                    info.startx = l;
                    info.starty = linestart;
                    info.size = FontSize;
                    info._color = Color;
                    info._highlightcolor = HighlightColor;
                    info._bodercolor = BorderColor;
                    drawstring.Add(info);
                    int width = 0;
                    int height = 0;
                    display.GetStringStandardLength(GetFontIndex(), info._text.GetEnumerator(), out width, out height);
                    l += width * FontSize / 64;
                    // If no ':' follows, position stays on the '^', so the marker remains part of
                    // the pending plain text.
                    position = i;

                    for (int j = i + 1; j < _text.Length; j++)
                    {
                        if (_text.Substring(j, 1) == ":")
                        {
                            // The run text is everything between '^' and the first ':' after it;
                            // the style name comes from a second ':'-separated part when there is
                            // one, and is empty otherwise.
                            string temp = _text.Substring(i + 1, j - i - 1);
                            string[] name = temp.Split(':');
                            string str = name[0];
                            string stylename = "";
                            try
                            {
                                stylename = name[1];
                            }
                            catch (Exception)
                            {
                            }

                            // A null format draws the run with the label's own size and colors,
                            // just like plain text.
                            LabelFormat format = LabelFormat.GetLabelFormat(stylename);

                            DrawstringInfo info1 = new DrawstringInfo();
                            info1._text = str;
                            info1.startx = l;
                            info1.starty = linestart;
                            if (format == null)
                            {
                                info1.size = FontSize;
                                info1._color = Color;
                                info1._highlightcolor = HighlightColor;
                                info1._bodercolor = BorderColor;
                            }
                            else
                            {
                                // Each property is replaced only where the format flags it as
                                // changed.
                                info1.useStyle = true;
                                info1.size = format.sizechange ? format.size : FontSize;
                                info1._color = format.colorchange ? format.color : Color;
                                info1._highlightcolor = format.highlightchange ? format.highLightColor : HighlightColor;
                                info1._bodercolor = format.borderchange ? format.borderColor : BorderColor;
                            }

                            drawstring.Add(info1);

                            int width1 = 0;
                            int height1 = 0;
                            display.GetStringStandardLength(GetFontIndex(), info1._text.GetEnumerator(), out width1, out height1);
                            // Styled text advances l and may enlarge the line by its own size
                            // rather than FontSize; for example, a standard height of 64 at size
                            // 48 raises line to at least 48.
                            l += width1 * info1.size / 64;
                            line = Math.Max(line, height1 * info1.size / 64);
                            // Resumes after the closing ':'. The outer loop's increment moves past
                            // it, and position points just after it.
                            i = j;
                            position = i;
                            position++;
                            break;
                        }
                    }

                }

                // '[' emits and measures the pending plain text the same way as '^', then reads a
                // name and an optional scale up to the next ']'.
                if (tempstr == "[")//insert image
                {

                    DrawstringInfo info = new DrawstringInfo();
                    info._text = _text.Substring(position, i - position);
                    info.startx = l;
                    info.starty = linestart;
                    info.size = FontSize;
                    info._color = Color;
                    info._highlightcolor = HighlightColor;
                    info._bodercolor = BorderColor;
                    drawstring.Add(info);
                    int width = 0;
                    int height = 0;
                    display.GetStringStandardLength(GetFontIndex(), info._text.GetEnumerator(), out width, out height);
                    l += width * FontSize / 64;
                    position = i;

                    for (int j = i + 1; j < _text.Length; j++)
                    {
                        if (_text.Substring(j, 1) == "]")
                        {
                            string temp = _text.Substring(i + 1, j - i - 1);
                            string[] name = temp.Split(':');
                            string absolutename = name[0];
                            float scale = 1;
                            // A scale applies only when there is exactly one ':'; a value that
                            // does not parse falls back to 1. The invariant culture makes '1.5'
                            // parse the same under any locale.
                            if (name.Length == 2)
                            {
                                try
                                {
                                    scale = Convert.ToSingle(name[1],System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch (Exception)
                                {
                                    scale = 1;
                                }
                            }

                            FontManager.ImageInfo imageinfo = display.FontManager.GetImageInfo(absolutename);
                            // For an unknown image nothing is added, and scanning resumes at the
                            // ']', which stays in the pending text.
                            if (imageinfo == null)
                            {
                                i = j;
                                position = i;
                                break;
                            }
                            // A single-frame image gets a scaled LocalRegion, and gets a source
                            // rectangle only when srcwidth and srcheight are both non-zero.
                            if (imageinfo.num==1)
                            {
                                AdvancedImage templabel = new AdvancedImage();
                            templabel.SetImage(imageinfo.ptexture);
                            templabel.WorldLocation = new Point(l, linestart);
                            templabel.Color = Color.White;
                            templabel.LocalRegion = new Rectangle(l, linestart, Convert.ToInt32(imageinfo.width * scale,System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(imageinfo.height * scale,System.Globalization.CultureInfo.InvariantCulture));
                            if (imageinfo.srcwidth != 0 && imageinfo.srcheight != 0)
                            {
                                templabel.SrcRegion = new Rectangle((int)imageinfo.startX, (int)imageinfo.startY, Convert.ToInt32(imageinfo.srcwidth,System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(imageinfo.srcheight,System.Globalization.CultureInfo.InvariantCulture));
                            }
                            templabel.BlendMode = Display.BlendMode.Translucent;
                            SubPageInfo info1 = new SubPageInfo();
                            info1.thepage = templabel;
                            info1.startx = l;
                            info1.starty = linestart;
                            info1.width = Convert.ToInt32(imageinfo.width * scale,System.Globalization.CultureInfo.InvariantCulture);
                            info1.height = Convert.ToInt32(imageinfo.height * scale,System.Globalization.CultureInfo.InvariantCulture);
                            line = Math.Max(line, info1.height * FontSize / 64);
                            subpages.Add(info1);
                            }

                            // Multi-frame images get their frame count and frame time from the
                            // image info, and a source rectangle of the unscaled width and height.
                            if (imageinfo.num >= 2)
                            {
                                AdvancedImage templabel = new AdvancedImage();
                                templabel.SetImage(imageinfo.ptexture);
                                templabel.WorldLocation = new Point(l, linestart);
                                templabel.Frames = imageinfo.num;
                                templabel.FramePlayTime = imageinfo.frameTime / 1000.0f;
                                templabel.Color = Color.White;
                                templabel.SrcRegion = new Rectangle((int)imageinfo.startX, (int)imageinfo.startY, Convert.ToInt32(imageinfo.width,System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt32(imageinfo.height,System.Globalization.CultureInfo.InvariantCulture));
                                templabel.BlendMode = Display.BlendMode.Translucent;
                                SubPageInfo info1 = new SubPageInfo();
                                info1.thepage = templabel;
                                info1.startx = l;
                                info1.starty = linestart;
                                info1.width = Convert.ToInt32(imageinfo.width * scale,System.Globalization.CultureInfo.InvariantCulture);
                                info1.height = Convert.ToInt32(imageinfo.height * scale,System.Globalization.CultureInfo.InvariantCulture);
                                line = Math.Max(line, info1.height * FontSize / 64);
                                subpages.Add(info1);
                            }


                            // l advances by the scaled width even when num is below 1 and no page
                            // was added. Example: width 32, scale 2 and FontSize 32 give 32 * 2 *
                            // 32 / 64 = 32 pixels.
                            l += Convert.ToInt32((imageinfo.width * scale * FontSize / 64), System.Globalization.CultureInfo.InvariantCulture);
                            i = j;
                            position = i;
                            position++;
                            break;
                        }
                    }

                }



            }
            // Whatever follows the last marker or line break becomes the final run, which may be
            // empty.
            DrawstringInfo infolast = new DrawstringInfo();
            infolast._text = _text.Substring(position);
            infolast.startx = l;
            infolast.starty = linestart;
            infolast.size = FontSize;
            infolast._color = Color;
            infolast._highlightcolor = HighlightColor;
            infolast._bodercolor = BorderColor;
            drawstring.Add(infolast);
            // The last line is aligned using each entry's own size: bottom alignments push runs to
            // the line's bottom and all others center them, while images on this line are always
            // centered.
            foreach (DrawstringInfo temp in drawstring)
            {
                if (temp.starty == linestart)
                {
                    if (Alignment == Align.BottomLeft || Alignment == Align.BottomCenter || Alignment == Align.BottomRight)
                    {
                        temp.starty = linestart + (line - temp.size);
                    }
                    else
                    {
                        temp.starty = linestart + (line - temp.size) / 2;
                    }
                }

            }

            foreach (SubPageInfo temp in subpages)
            {

                if (temp.starty == linestart)
                {
                    temp.starty = linestart + (line - temp.height * FontSize / 64) / 2;
                }
            }
           
        }

        /// <summary>
        /// updates the text's region
        /// </summary>
        /// <param name="display">Display access</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateTextRegion(Display display)
        {
            // The whole rebuild is skipped unless _textDirty is set.
            if (!_textDirty)
            {
                return;
            }

            strenum = _text.GetEnumerator();
            PreparingDrawStringInfo(display);

            // Starts as an empty rectangle at the origin, so (0, 0) is always part of the measured
            // area.
            Rectangle rect = new Rectangle();

            foreach (DrawstringInfo info in drawstring)
            {

                int width1 = 0;
                int height1 = 0;
                display.GetStringStandardLength(GetFontIndex(), info._text.GetEnumerator(), out width1, out height1);
                // Pixel offsets are converted back with * 64 / FontSize so the union stays in
                // standard units until the final scaling. Example: a run at x 64 px with a
                // standard width of 100 at FontSize 32 ends at 228, which gives _textWidth 228 *
                // 32 / 64 = 114.
                Rectangle rx = new Rectangle(info.startx * 64 / FontSize, info.starty * 64 / FontSize, width1, height1);
                rect = new Rectangle(Math.Min(rx.Left, rect.Left), Math.Min(rx.Top, rect.Top), Math.Max(rx.Right, rect.Right), Math.Max(rx.Bottom, rect.Bottom));
            }

            foreach (SubPageInfo info in subpages)
            {
                // Image sizes are already in standard units, so only the offsets are converted.
                Rectangle rx = new Rectangle(info.startx * 64 / FontSize, info.starty * 64 / FontSize, info.width, info.height);
                rect = new Rectangle(Math.Min(rx.Left, rect.Left), Math.Min(rx.Top, rect.Top), Math.Max(rx.Right, rect.Right), Math.Max(rx.Bottom, rect.Bottom));

            }

            _textWidth = rect.Width * FontSize / 64;
            _textHeight = rect.Height * FontSize / 64;
            // Clearing the flag makes later calls skip the rebuild until Text changes.
            _textDirty = false;
            UpdateRegion();
            
        }

        /// <summary>
        /// writes the page to disk
        /// </summary>
        /// <param name="writer">Binary writer access</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Save(BinaryWriter writer)
        {
            // The binary Load reads the text and then the base data, so this order of text before
            // base must be kept.
            writer.Write(2);//Highest Version
            writer.Write(_text);
            base.Save(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Load(BinaryReader reader, int version)
        {
            // Assigning through the setter marks the layout dirty whenever the loaded text
            // differs.
            Text = reader.ReadString();
            base.Load(reader, version);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WriteXMLImpl(XmlWriter writer)
        {
            base.WriteXMLImpl(writer);
            writer.WriteElementString(ConstString.Text, _text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Load(System.Xml.XmlNode node, int version)
        {
            // The text is read before the base data is loaded, in the same order as the binary
            // Load.
            _text = ReadString(node, ConstString.Text);
            base.Load(node, version);
        }
    }
}
