/*
 * Fills a byte array it does not own, moving a cursor forward. Seek sets the cursor, Skip jumps
 * over bytes, and each Write copies at the cursor and then advances by the bytes written.
 */
using System;
using System.Buffers.Binary;
using Microsoft.Xna.Framework;

namespace Engine.Base
{
    /// <summary>
    /// Writes little-endian values into a vertex byte array, advancing as it goes.
    /// </summary>
    public class VertexStreamWriter
    {
        private readonly byte[] data;
        private int position;

        public VertexStreamWriter(byte[] data)
        {
            this.data = data;
        }

        public void Seek(int position)
        {
            this.position = position;
        }

        public void Skip(int count)
        {
            this.position += count;
        }

        public void Write(byte[] source, int offset, int count)
        {
            Buffer.BlockCopy(source, offset, this.data, this.position, count);
            this.position += count;
        }

        public void Write(float value)
        {
            // Always little-endian, whatever the machine's byte order. This throws if fewer than 4
            // bytes remain.
            BinaryPrimitives.WriteSingleLittleEndian(this.data.AsSpan(this.position), value);
            this.position += 4;
        }

        public void Write(Vector3 value)
        {
            // Writes twelve bytes, X then Y then Z, the order VertexStreamReader reads back.
            this.Write(value.X);
            this.Write(value.Y);
            this.Write(value.Z);
        }
    }
}
