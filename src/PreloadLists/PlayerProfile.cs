using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Base;

namespace PreloadLists
{
    /// <summary>
    /// What a level (or the player's profile) loads ahead: the UI textures listed in
    /// Profiles/&lt;name&gt;.xml as &lt;profile&gt;&lt;texture file/&gt;&lt;/profile&gt;.
    /// </summary>
    internal class PlayerProfile
    {
        private readonly string path;
        private readonly List<string> textures = new List<string>();

        public PlayerProfile(string path)
        {
            this.path = path;
            this.Refresh();
        }

        /// <summary>
        /// Reads the list again.
        /// </summary>
        public void Refresh()
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            using (Stream stream = FileSystem.Instance.LoadStream(PackingOptions.Gamedata, this.path))
            {
                document.Load(stream);
            }
            this.textures.Clear();
            foreach (XmlNode node in document.SelectNodes("profile/texture"))
            {
                this.textures.Add(Utility.GetStringAttribute(node, "file"));
            }
        }

        /// <summary>
        /// Loads every texture listed.
        /// </summary>
        public void Preload()
        {
            foreach (string file in this.textures)
            {
                AppHost.GameContext.GetInstance().GetInterfaceManager().GetTexture(file);
            }
        }
    }
}
