/*
 * Gives the back-buffer width and height by asking the device on each access, so the values follow
 * any change to its presentation parameters.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// The device's render-target sizes, read from its presentation parameters.
    /// </summary>
    public class RenderTargetManager
    {
        private readonly GraphicsDevice device;

        public RenderTargetManager(GraphicsDevice device)
        {
            this.device = device;
        }

        public int BackBufferWidth
        {
            get { return this.device.PresentationParameters.BackBufferWidth; }
        }

        public int BackBufferHeight
        {
            get { return this.device.PresentationParameters.BackBufferHeight; }
        }
    }
}
