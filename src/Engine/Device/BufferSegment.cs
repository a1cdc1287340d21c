using System;
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// Base of the vertex and index segments: CPU data that is uploaded again after a write, valid
    /// until released or until its manager invalidates all segments.
    /// </summary>
    public abstract class BufferSegment : IDisposable
    {
        private readonly SegmentManager owner;
        private readonly int generation;
        private bool released;
        private bool dirty = true;
        protected GraphicsResource buffer;

        protected BufferSegment(SegmentManager owner, int stride)
        {
            this.owner = owner;
            this.generation = owner.Generation;
            this.Stride = stride;
        }

        public int Stride { get; private set; }

        /// <summary>
        /// Size of the data in bytes.
        /// </summary>
        public abstract int Size { get; }

        public bool IsValid()
        {
            return !this.released && this.generation == this.owner.Generation;
        }

        /// <summary>
        /// Marks the data written, so the next draw uploads it.
        /// </summary>
        public void Unlock()
        {
            this.dirty = true;
        }

        /// <summary>
        /// Releases the device buffer; the segment is no longer valid.
        /// </summary>
        public void Dispose()
        {
            this.released = true;
            if (this.buffer != null)
                this.buffer.Dispose();
            this.buffer = null;
        }

        /// <summary>
        /// Makes the device buffer anew when there is none or it does not fit; true when the data
        /// must then be copied into it.
        /// </summary>
        protected bool PrepareBuffer(bool fits, Func<GraphicsResource> create)
        {
            if (this.buffer == null || !fits)
            {
                if (this.buffer != null)
                    this.buffer.Dispose();
                this.buffer = create();
                this.dirty = true;
            }
            bool upload = this.dirty;
            this.dirty = false;
            return upload;
        }
    }
}
