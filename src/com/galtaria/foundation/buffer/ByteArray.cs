using System;

namespace com.galtaria.foundation.buffer
{
    /// <summary>
    /// One package: an 8-byte header (the whole length, then the flags) followed by the body.
    /// A raw array holds bytes as they are written, header included.
    /// </summary>
    public class ByteArray
    {
        public const int HeaderSize = 8;

        private byte[] buffer = new byte[64];
        private int length;
        private int position;
        private readonly bool raw;
        private BufferFlag flag = BufferFlag.NONE;

        public ByteArray() : this(false)
        {
        }

        public ByteArray(bool raw)
        {
            this.raw = raw;
            if (!raw)
            {
                this.length = HeaderSize;
                this.position = HeaderSize;
                this.WriteHeader();
            }
        }

        public byte[] Buffer
        {
            get { return this.buffer; }
        }

        public int Length
        {
            get { return this.length; }
        }

        public BufferFlag Flag
        {
            get { return this.flag; }
            set
            {
                this.flag = value;
                if (!this.raw)
                    this.WriteHeader();
            }
        }

        public void Rewind()
        {
            this.position = 0;
        }

        /// <summary>
        /// Reads the header at the current position and takes the flags from it.
        /// </summary>
        public void ReadHeader()
        {
            this.flag = (BufferFlag)ReadInt(this.buffer, this.position + 4);
            this.position += HeaderSize;
        }

        public void writeBytes(byte[] source, int offset, int count)
        {
            if (this.length + count > this.buffer.Length)
                Array.Resize(ref this.buffer, Math.Max(this.buffer.Length * 2, this.length + count));
            System.Buffer.BlockCopy(source, offset, this.buffer, this.length, count);
            this.length += count;
            if (!this.raw)
                this.WriteHeader();
        }

        /// <summary>
        /// Appends a whole package, header included.
        /// </summary>
        public void writeByteArray(ByteArray package)
        {
            this.writeBytes(package.Buffer, 0, package.Length);
        }

        /// <summary>
        /// The length field of the package header that starts at offset.
        /// </summary>
        public static int PackageLength(byte[] data, int offset)
        {
            return ReadInt(data, offset);
        }

        private void WriteHeader()
        {
            WriteInt(this.buffer, 0, this.length);
            WriteInt(this.buffer, 4, (int)this.flag);
        }

        private static int ReadInt(byte[] data, int offset)
        {
            ValBytes value = new ValBytes();
            value.ByteAt0 = data[offset];
            value.ByteAt1 = data[offset + 1];
            value.ByteAt2 = data[offset + 2];
            value.ByteAt3 = data[offset + 3];
            return value._intVal;
        }

        private static void WriteInt(byte[] data, int offset, int number)
        {
            ValBytes value = new ValBytes();
            value._intVal = number;
            data[offset] = value.ByteAt0;
            data[offset + 1] = value.ByteAt1;
            data[offset + 2] = value.ByteAt2;
            data[offset + 3] = value.ByteAt3;
        }
    }
}
