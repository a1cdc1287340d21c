using System.Collections.Generic;

namespace Engine.Device
{
    /// <summary>
    /// Base of the buffer managers: static segments kept per mesh id, and a generation that
    /// InvalidateAllSegments advances so that every segment handed out before stops being valid.
    /// </summary>
    public abstract class SegmentManager
    {
        private readonly Dictionary<int, BufferSegment> staticSegments = new Dictionary<int, BufferSegment>();

        internal int Generation;

        public void InvalidateAllSegments()
        {
            this.Generation++;
            foreach (BufferSegment segment in this.staticSegments.Values)
                segment.Dispose();
            this.staticSegments.Clear();
        }

        /// <summary>
        /// The segment kept for meshID when still valid and of the same size and stride (dirty false),
        /// otherwise a new one that replaces it (dirty true). Segments are memory, so this never runs
        /// out of space.
        /// </summary>
        protected BufferSegment AllocStaticSegment(int meshID, int size, int stride, out bool dirty)
        {
            BufferSegment segment;
            dirty = !(this.staticSegments.TryGetValue(meshID, out segment) && segment.IsValid() && segment.Size == size && segment.Stride == stride);
            if (dirty)
            {
                if (segment != null)
                    segment.Dispose();
                segment = this.CreateSegment(size, stride);
                this.staticSegments[meshID] = segment;
            }
            return segment;
        }

        protected abstract BufferSegment CreateSegment(int size, int stride);
    }
}
