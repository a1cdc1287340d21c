using Microsoft.Xna.Framework;

namespace GUIEngine
{
    /// <summary>
    /// A page filling its region with its colour, under its children.
    /// </summary>
    public class Panel : Page
    {
        public void SetUniformColor(Color color)
        {
            this.Color = color;
        }

        public override void Draw(Display display, float deltaTime)
        {
            if (!this.Visible)
            {
                return;
            }
            display.DrawShapeRectange(Display.BlendMode.Translucent, this.Region, this.Color, this.Color, this.Color, this.Color, null);
            base.Draw(display, deltaTime);
        }
    }
}
