using System;
using Microsoft.Xna.Framework;

namespace Engine.Base
{
    /// <summary>
    /// Reads little-endian values from a vertex byte array, advancing as it goes.
    /// </summary>
    public class VertexStreamReader
    {
        private readonly byte[] data;
        private int position;

        public VertexStreamReader(byte[] data)
        {
            this.data = data;
        }

        public void Read(out Vector3 value)
        {
            value.X = BitConverter.ToSingle(this.data, this.position);
            value.Y = BitConverter.ToSingle(this.data, this.position + 4);
            value.Z = BitConverter.ToSingle(this.data, this.position + 8);
            this.position += 12;
        }
    }
}
