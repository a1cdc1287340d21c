using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// A vertex segment: bytes written between Lock and Unlock, Stride bytes per vertex, turned into
    /// a device buffer when drawn.
    /// </summary>
    public interface IVertexSegment
    {
        byte[] Lock();
        void Unlock();
        bool IsValid();
        int Stride { get; }
        VertexBuffer GetVertexBuffer(GraphicsDevice device, VertexDeclaration declaration);
    }
}
