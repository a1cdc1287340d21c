using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Engine;
using GUIEngine.AnimationControl;

namespace GUIEngine
{
    /// <summary>
    /// A node of the UI tree: a region relative to its parent, colour and visibility, children,
    /// and stored animations it runs (it is the manager of the controls it starts). Pages are read
    /// from and written to Content/ui files, binary or XML.
    /// </summary>
    public class Page : Control, IAnimationControlManager
    {
        private const int FileVersion = 1;
        private const int XmlVersion = 1;

        protected static Random r = new Random();

        private readonly List<Page> children = new List<Page>();
        private readonly List<AnimationControl.AnimationControl> runningControls = new List<AnimationControl.AnimationControl>();
        private Page parent;
        private int left, top, width, height;

        public float _leftTemp, _topTemp, _widthTemp, _heightTemp;

        public string Name = "";
        public bool Visible = true;
        public Color Color = Color.White;
        public int UserNumber;
        public string UserProperty = "";
        public List<AnimationHelperBase> Animations = new List<AnimationHelperBase>();

        public Page Parent
        {
            get { return this.parent; }
        }

        public byte Alpha
        {
            get { return this.Color.A; }
            set { this.Color.A = value; }
        }

        // Each integer keeps its fractional twin unless the twin already rounds to it.
        public int Left
        {
            get { return this.left; }
            set { this.left = value; this._leftTemp = Convert.ToInt32(this._leftTemp) == value ? this._leftTemp : value; }
        }

        public int Top
        {
            get { return this.top; }
            set { this.top = value; this._topTemp = Convert.ToInt32(this._topTemp) == value ? this._topTemp : value; }
        }

        public int Width
        {
            get { return this.width; }
            set { this.width = value; this._widthTemp = Convert.ToInt32(this._widthTemp) == value ? this._widthTemp : value; }
        }

        public int Height
        {
            get { return this.height; }
            set { this.height = value; this._heightTemp = Convert.ToInt32(this._heightTemp) == value ? this._heightTemp : value; }
        }

        /// <summary>
        /// Left, Top, Width and Height: the region relative to the parent.
        /// </summary>
        public Rectangle LocalRegion
        {
            get { return new Rectangle(this.left, this.top, this.width, this.height); }
            set
            {
                this.Left = value.X;
                this.Top = value.Y;
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }

        /// <summary>
        /// The top-left corner on screen: the parent's plus Left and Top.
        /// </summary>
        public Point WorldLocation
        {
            get { return this.parent == null ? new Point(this.left, this.top) : this.parent.WorldLocation + new Point(this.left, this.top); }
            set
            {
                Point origin = this.parent == null ? Point.Zero : this.parent.WorldLocation;
                this.Left = value.X - origin.X;
                this.Top = value.Y - origin.Y;
            }
        }

        /// <summary>
        /// The region on screen.
        /// </summary>
        public Rectangle Region
        {
            get
            {
                Point location = this.WorldLocation;
                return new Rectangle(location.X, location.Y, this.width, this.height);
            }
        }

        public int ChildCount
        {
            get { return this.children.Count; }
        }

        public Page GetChild(int index)
        {
            return this.children[index];
        }

        public void AddChild(Page child)
        {
            this.children.Add(child);
            child.SetParent(this);
        }

        /// <summary>
        /// Takes the child out of the page's children.
        /// </summary>
        public void RemoveChild(Page child)
        {
            this.children.Remove(child);
            child.SetAsRoot();
        }

        /// <summary>
        /// Sets the page the region is relative to; the parent's child list is not changed.
        /// </summary>
        public void SetParent(Page page)
        {
            this.parent = page;
        }

        public void SetAsRoot()
        {
            this.parent = null;
        }

        /// <summary>
        /// The first child of that name, searching each child's subtree before the next child when
        /// recursive; null when none.
        /// </summary>
        public Page FindChild(string name, bool recursive)
        {
            foreach (Page child in this.children)
            {
                if (child.Name == name)
                {
                    return child;
                }
                Page found = recursive ? child.FindChild(name, true) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void FindChildren(List<Page> list, string name, bool recursive)
        {
            foreach (Page child in this.children)
            {
                if (child.Name == name)
                {
                    list.Add(child);
                }
                if (recursive)
                {
                    child.FindChildren(list, name, true);
                }
            }
        }

        /// <summary>
        /// Starts every stored animation of that name on its target (this page or a descendant);
        /// this page's Draw advances them.
        /// </summary>
        public void RunAnimation(string name)
        {
            foreach (AnimationHelperBase helper in this.Animations)
            {
                Page target = helper.Target == this.Name ? this : this.FindChild(helper.Target, true);
                if (helper.Name == name && target != null)
                {
                    helper.CreateControl(target, this);
                }
            }
        }

        public void AddControl(AnimationControl.AnimationControl control)
        {
            this.runningControls.Add(control);
        }

        public void RemoveControl(AnimationControl.AnimationControl control)
        {
            this.runningControls.Remove(control);
        }

        /// <summary>
        /// Copies the look and the region of another page.
        /// </summary>
        public virtual void CopyProperties(Page page)
        {
            this.Visible = page.Visible;
            this.Color = page.Color;
            this.UserNumber = page.UserNumber;
            this.LocalRegion = page.LocalRegion;
        }

        /// <summary>
        /// Advances the animations this page runs, then draws the children; nothing while hidden.
        /// </summary>
        public virtual void Draw(Display display, float deltaTime)
        {
            if (!this.Visible)
            {
                return;
            }
            // Backwards, since a control that ends removes itself.
            for (int i = this.runningControls.Count - 1; i >= 0; i--)
            {
                this.runningControls[i].Update(deltaTime);
            }
            foreach (Page child in this.children)
            {
                child.Draw(display, deltaTime);
            }
        }

        #region Files

        /// <summary>
        /// The same as FromFile(name); the two flags are read nowhere.
        /// </summary>
        public static Page FromFile(string name, bool preload, bool reload)
        {
            return FromFile(name);
        }

        /// <summary>
        /// A fresh tree read from Content/ui/name: XML when its first non-blank character is '&lt;',
        /// binary otherwise; null when the file is missing.
        /// </summary>
        public static Page FromFile(string name)
        {
            byte[] data;
            using (Stream stream = FileSystem.Instance.LoadUIStream(name))
            {
                if (stream == null)
                {
                    return null;
                }
                data = new byte[stream.Length];
                stream.ReadExactly(data);
            }
            // Blanks and a UTF-8 byte order mark are skipped.
            int first = 0;
            while (first < data.Length && (char.IsWhiteSpace((char)data[first]) || data[first] == 0xEF || data[first] == 0xBB || data[first] == 0xBF))
            {
                first++;
            }
            if (first < data.Length && data[first] == '<')
            {
                XmlDocument document = new XmlDocument();
                document.Load(new MemoryStream(data));
                return ReadXmlElement(document.DocumentElement);
            }
            BinaryReader reader = new BinaryReader(new MemoryStream(data));
            reader.ReadInt32();
            return ReadRecord(reader);
        }

        /// <summary>
        /// Writes the tree to Content/ui/path, as XML when the name ends in .xml, binary otherwise.
        /// </summary>
        public static void SaveToFile(string path, Page page)
        {
            string file = FileSystem.Instance.GetPath(PackingOptions.UI, "{0}", FileSystem.Instance.GetUIPathRelative(path));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                if (path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                {
                    using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
                    {
                        page.WriteXml(writer);
                    }
                }
                else
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    writer.Write(FileVersion);
                    WriteRecord(writer, page);
                    writer.Flush();
                }
            }
        }

        private static Page CreateByTypeName(string typeName)
        {
            return (Page)Activator.CreateInstance(Type.GetType(typeof(Page).Namespace + "." + typeName, true));
        }

        private static void WriteRecord(BinaryWriter writer, Page page)
        {
            writer.Write(page.GetType().Name);
            page.Save(writer);
        }

        private static Page ReadRecord(BinaryReader reader)
        {
            Page page = CreateByTypeName(reader.ReadString());
            int version = reader.ReadInt32();
            page.Load(reader, version);
            return page;
        }

        /// <summary>
        /// The page's fields, its animations and its children. A class whose own Save writes its
        /// version first builds on this; for a class without one, the version is written here.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            if (this.GetType().GetMethod(nameof(Save)).DeclaringType == typeof(Page))
            {
                writer.Write(1);
            }
            writer.Write(this.Name);
            writer.Write(this.left);
            writer.Write(this.top);
            writer.Write(this.width);
            writer.Write(this.height);
            writer.Write(this.Visible);
            writer.Write(this.Color.PackedValue);
            writer.Write(this.UserNumber);
            writer.Write(this.Animations.Count);
            foreach (AnimationHelperBase helper in this.Animations)
            {
                writer.Write(helper.TypeString);
                string[] param = helper.GetParams();
                writer.Write(param.Length);
                Array.ForEach(param, writer.Write);
            }
            writer.Write(this.children.Count);
            foreach (Page child in this.children)
            {
                WriteRecord(writer, child);
            }
        }

        protected virtual void Load(BinaryReader reader, int version)
        {
            this.Name = reader.ReadString();
            this.Left = reader.ReadInt32();
            this.Top = reader.ReadInt32();
            this.Width = reader.ReadInt32();
            this.Height = reader.ReadInt32();
            this.Visible = reader.ReadBoolean();
            this.Color.PackedValue = reader.ReadUInt32();
            this.UserNumber = reader.ReadInt32();
            int animationCount = reader.ReadInt32();
            for (int i = 0; i < animationCount; i++)
            {
                AnimationHelperBase helper = AnimationHelperBase.Create(reader.ReadString());
                string[] param = new string[reader.ReadInt32()];
                for (int j = 0; j < param.Length; j++)
                {
                    param[j] = reader.ReadString();
                }
                helper.ParseParams(param);
                this.Animations.Add(helper);
            }
            int childCount = reader.ReadInt32();
            for (int i = 0; i < childCount; i++)
            {
                this.AddChild(ReadRecord(reader));
            }
        }

        private static Page ReadXmlElement(XmlElement element)
        {
            Page page = CreateByTypeName(element.Name);
            page.Load(element, Convert.ToInt32(element.GetAttribute("Version"), CultureInfo.InvariantCulture));
            return page;
        }

        private void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(this.GetType().Name);
            writer.WriteAttributeString("Version", XmlVersion.ToString(CultureInfo.InvariantCulture));
            this.WriteXMLImpl(writer);
            writer.WriteStartElement("Children");
            foreach (Page child in this.children)
            {
                child.WriteXml(writer);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The fields as elements named after them; subclasses add theirs after the base's.
        /// </summary>
        protected virtual void WriteXMLImpl(XmlWriter writer)
        {
            writer.WriteElementString("Name", this.Name);
            WriteElement(writer, "Left", this.left);
            WriteElement(writer, "Top", this.top);
            WriteElement(writer, "Width", this.width);
            WriteElement(writer, "Height", this.height);
            WriteElement(writer, "Visible", this.Visible);
            WriteElement(writer, "Color", this.Color);
            WriteElement(writer, "UserNumber", this.UserNumber);
            writer.WriteStartElement("Animations");
            foreach (AnimationHelperBase helper in this.Animations)
            {
                writer.WriteStartElement("Animation");
                writer.WriteAttributeString("Type", helper.TypeString);
                writer.WriteString(string.Join("|", helper.GetParams()));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the fields by name; a missing element keeps the current value.
        /// </summary>
        protected virtual void Load(XmlNode node, int version)
        {
            this.Name = ReadString(node, "Name");
            this.Left = ReadInt(node, "Left", this.left);
            this.Top = ReadInt(node, "Top", this.top);
            this.Width = ReadInt(node, "Width", this.width);
            this.Height = ReadInt(node, "Height", this.height);
            this.Visible = ReadBool(node, "Visible", this.Visible);
            this.Color = ReadColor(node, "Color", this.Color);
            this.UserNumber = ReadInt(node, "UserNumber", this.UserNumber);
            XmlNodeList animations = node.SelectNodes("Animations/Animation");
            foreach (XmlElement element in animations)
            {
                AnimationHelperBase helper = AnimationHelperBase.Create(element.GetAttribute("Type"));
                helper.ParseParams(element.InnerText.Split('|'));
                this.Animations.Add(helper);
            }
            XmlNodeList children = node.SelectNodes("Children/*");
            foreach (XmlElement element in children)
            {
                this.AddChild(ReadXmlElement(element));
            }
        }

        /// <summary>
        /// The text of the named child element, or "" when there is none.
        /// </summary>
        protected string ReadString(XmlNode node, string name)
        {
            XmlNode child = node[name];
            return child == null ? "" : child.InnerText;
        }

        protected int ReadInt(XmlNode node, string name, int current)
        {
            string text = this.ReadString(node, name);
            return text == "" ? current : Convert.ToInt32(text, CultureInfo.InvariantCulture);
        }

        protected bool ReadBool(XmlNode node, string name, bool current)
        {
            string text = this.ReadString(node, name);
            return text == "" ? current : XmlConvert.ToBoolean(text);
        }

        /// <summary>
        /// Colours are 8 hex digits, RRGGBBAA.
        /// </summary>
        protected Color ReadColor(XmlNode node, string name, Color current)
        {
            string text = this.ReadString(node, name);
            if (text == "")
            {
                return current;
            }
            uint value = uint.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color((int)(value >> 24), (int)(value >> 16 & 0xFF), (int)(value >> 8 & 0xFF), (int)(value & 0xFF));
        }

        protected static void WriteElement(XmlWriter writer, string name, int value)
        {
            writer.WriteElementString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        protected static void WriteElement(XmlWriter writer, string name, bool value)
        {
            writer.WriteElementString(name, XmlConvert.ToString(value));
        }

        protected static void WriteElement(XmlWriter writer, string name, Color value)
        {
            writer.WriteElementString(name, string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", value.R, value.G, value.B, value.A));
        }

        #endregion
    }
}
