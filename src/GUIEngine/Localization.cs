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
        /// The path under the current language's folder; unchanged while no language is loaded.
        /// </summary>
        public string GetUIAssetName(string path)
        {
            return this.languagePath == "" ? path : this.languagePath + "/" + path;
        }
    }
}
