/*
 * Keeps a mesh's 16-bit indices in a ushort array that callers fill through Lock or SetData, and
 * builds a sixteen-bit WriteOnly IndexBuffer from them, uploading the whole array whenever
 * PrepareBuffer returns true.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// 16-bit indices in memory, copied into an IndexBuffer when drawn after a write.
    /// </summary>
    public class IndexSegment : BufferSegment
    {
        private readonly ushort[] data;

        public IndexSegment(SegmentManager owner, int size)
            : base(owner, sizeof(ushort))
        {
            // The byte size is halved with truncation: size 7 gives 3 indices, so Size then
            // reports 6.
            this.data = new ushort[size / sizeof(ushort)];
        }

        public override int Size
        {
            get { return this.data.Length * sizeof(ushort); }
        }

        public ushort[] Lock()
        {
            // Returns the live array, not a copy, so writes land directly in the segment.
            return this.data;
        }

        public void SetData(int dstIndex, ushort[] source, int start, int count)
        {
            Array.Copy(source, start, this.data, dstIndex, count);
            // Ends the write the same way a caller of Lock must.
            this.Unlock();
        }

        public IndexBuffer GetIndexBuffer(GraphicsDevice device)
        {
            if (this.PrepareBuffer(true, () => new IndexBuffer(device, IndexElementSize.SixteenBits, this.data.Length, BufferUsage.WriteOnly)))
                ((IndexBuffer)this.buffer).SetData(this.data);
            return (IndexBuffer)this.buffer;
        }
    }
}
