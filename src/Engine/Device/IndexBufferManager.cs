namespace Engine.Device
{
    /// <summary>
    /// Hands out 16-bit index segments kept per mesh id; sizes are in bytes.
    /// </summary>
    public class IndexBufferManager : SegmentManager
    {
        public struct StaticRequest
        {
            public int meshID;
            public int size;
        }

        public struct StaticAllocResult
        {
            public bool dirty;
            public IndexSegment segment;
        }

        /// <summary>
        /// Fills one result per request, growing results when it is shorter.
        /// </summary>
        public bool AllocStaticSegments(StaticRequest[] requests, ref StaticAllocResult[] results)
        {
            if (results.Length < requests.Length)
                results = new StaticAllocResult[requests.Length];
            for (int i = 0; i < requests.Length; i++)
            {
                results[i].segment = (IndexSegment)this.AllocStaticSegment(requests[i].meshID, requests[i].size, sizeof(ushort), out results[i].dirty);
            }
            return true;
        }

        protected override BufferSegment CreateSegment(int size, int stride)
        {
            return new IndexSegment(this, size);
        }
    }
}
