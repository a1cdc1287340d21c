using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GUIEngine
{
    /// <summary>
    /// Log lines drawn over the UI by Display.End while enabled.
    /// </summary>
    public class GUIHUDLog
    {
        private readonly Display display;

        public readonly List<string> Lines = new List<string>();

        public bool Enabled;

        public GUIHUDLog(Display display)
        {
            this.display = display;
        }

        /// <summary>
        /// Draws the lines top-down from (x, y), each size pixels high, in the first font.
        /// </summary>
        public void Draw(int x, int y, int size)
        {
            for (int i = 0; i < this.Lines.Count; i++)
            {
                this.display.DrawString(Display.FontNames[0], this.Lines[i], Color.White, Color.Black, Color.White, Color.Black,
                    new Point(x, y + i * size), size, Display.BlendMode.Translucent, false);
            }
        }
    }
}
