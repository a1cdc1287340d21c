using Microsoft.Xna.Framework.Graphics;

namespace GUIEngine
{
    /// <summary>
    /// An AdvancedImage whose File is a localised UI asset, looked up under the current
    /// language's folder.
    /// </summary>
    public class SkinnedImage : AdvancedImage
    {
        protected override Texture2D GetTexture(Display display)
        {
            return this.File == "" ? base.GetTexture(display) : display.GetTexture(Display.GetUIAssetName(this.File));
        }
    }
}
