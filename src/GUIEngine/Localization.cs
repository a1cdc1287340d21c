namespace GUIEngine
{
    /// <summary>
    /// The current language's folder, which localised UI assets are looked up under.
    /// </summary>
    public class Localization
    {
        private static readonly Localization instance = new Localization();

        private string languagePath = "";

        public static Localization Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Switches to the language whose assets live under the given folder.
        /// </summary>
        public void LoadLanguage(string path)
        {
            this.languagePath = path;
        }

        /// <summary>
        /// The text of a key: the game's texts are keyed by hidden strings, which stay keys (no
        /// language table is shipped), so the key itself.
        /// </summary>
        public string GetText(string key)
        {
            return key;
        }

        public string Translate(string key)
        {
            return this.GetText(key);
        }

        /// <summary>
        /// The language of the texts: the one shipped, English.
        /// </summary>
        public com.talrerex.HurricaneXOL.Protocols.Language GetTextLanguage()
        {
            return com.talrerex.HurricaneXOL.Protocols.Language.English;
        }

        /// <summary>
        /// The path under the current language's folder; unchanged while no language is loaded.
        /// </summary>
        public string GetUIAssetName(string path)
        {
            return this.languagePath == "" ? path : this.languagePath + "/" + path;
        }
    }
}
