/*
 * Keeps vertex bytes in a byte array that callers write through Lock, and builds a WriteOnly
 * VertexBuffer from them, uploading the whole array whenever PrepareBuffer returns true.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// Vertex bytes in memory, copied into a VertexBuffer when drawn after a write.
    /// </summary>
    public class VertexSegment : BufferSegment, IVertexSegment
    {
        private readonly byte[] data;

        public VertexSegment(SegmentManager owner, int size, int stride)
            : base(owner, stride)
        {
            this.data = new byte[size];
        }

        public override int Size
        {
            get { return this.data.Length; }
        }

        public byte[] Lock()
        {
            return this.data;
        }

        public VertexBuffer GetVertexBuffer(GraphicsDevice device, VertexDeclaration declaration)
        {
            VertexBuffer current = this.buffer as VertexBuffer;
            // The old buffer counts as reusable only if it is a VertexBuffer with this same
            // declaration. A new one holds data.Length / Stride vertices, so 100 bytes at stride
            // 24 give 4.
            if (this.PrepareBuffer(current != null && current.VertexDeclaration == declaration, () => new VertexBuffer(device, declaration, this.data.Length / this.Stride, BufferUsage.WriteOnly)))
                ((VertexBuffer)this.buffer).SetData(this.data);
            return (VertexBuffer)this.buffer;
        }
    }
}
