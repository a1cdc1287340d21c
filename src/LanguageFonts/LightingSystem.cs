using GUIEngine;

namespace LanguageFonts
{
    /// <summary>
    /// The language's tips: it points every font at the language's font texture.
    /// </summary>
    internal class LightingSystem
    {
        public void LoadLanguageTips(string fontTexture)
        {
            FontManager fonts = AppHost.GameContext.GetInstance().GetInterfaceManager().FontManager;
            foreach (string name in Display.FontNames)
            {
                fonts.ChangeFont(name, fontTexture);
            }
        }
    }
}
