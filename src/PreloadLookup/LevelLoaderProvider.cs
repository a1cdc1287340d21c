using com.talrerex.HurricaneXOL.Engine;
using PreloadLists;

namespace PreloadLookup
{
    /// <summary>
    /// Finds the preload list of a level or profile by name.
    /// </summary>
    internal class LevelLoaderProvider
    {
        private static readonly LevelLoaderProvider instance = new LevelLoaderProvider();

        public static LevelLoaderProvider GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The list in Profiles/&lt;name&gt;.xml, or null when there is none.
        /// </summary>
        public PlayerProfile GetLoader(string name)
        {
            string path = "Profiles/" + name + ".xml";
            return FileSystem.Instance.FileExist(PackingOptions.Gamedata, path) ? new PlayerProfile(path) : null;
        }

        public PlayerProfile Find(string name)
        {
            return this.GetLoader(name);
        }
    }
}
