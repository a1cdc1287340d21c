namespace Engine.Device
{
    /// <summary>
    /// Hands out vertex segments: static ones kept per mesh id, dynamic ones new for each request.
    /// </summary>
    public class VertexBufferManager : SegmentManager
    {
        public struct StaticRequest
        {
            public int meshID;
            public int size;
            public int stride;
        }

        public struct StaticAllocResult
        {
            public bool dirty;
            public IVertexSegment segment;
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
                results[i].segment = (IVertexSegment)this.AllocStaticSegment(requests[i].meshID, requests[i].size, requests[i].stride, out results[i].dirty);
            }
            return true;
        }

        public IVertexSegment AllocDynamicSegment(int size, int stride)
        {
            return new VertexSegment(this, size, stride);
        }

        protected override BufferSegment CreateSegment(int size, int stride)
        {
            return new VertexSegment(this, size, stride);
        }
    }
}
