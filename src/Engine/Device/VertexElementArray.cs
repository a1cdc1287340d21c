using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// A vertex layout's elements; DeviceManager caches one declaration per array.
    /// </summary>
    public class VertexElementArray
    {
        public VertexElement[] data;
    }
}
