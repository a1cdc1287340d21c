/*
 * Overlays short, int, long, float and double values on the same eight bytes, so a number can be
 * read or written one byte at a time.
 */
using System.Runtime.InteropServices;

namespace com.galtaria.foundation.buffer
{
    [StructLayout(LayoutKind.Explicit)]
    public struct ValBytes
    {
        [FieldOffset(0)]
        public short _shortVal;

        [FieldOffset(0)]
        public int _intVal;

        [FieldOffset(0)]
        public long _longVal;

        [FieldOffset(0)]
        public float _floatVal;

        [FieldOffset(0)]
        public double _doubleVal;

        /// <summary>
        /// Short uses bytes 0 and 1, int and float use 0 to 3, and long and double use all eight,
        /// so writing a smaller field leaves the higher bytes as they were; on a little-endian
        /// machine, setting _intVal to 1 makes ByteAt0 1 and ByteAt1 to ByteAt3 zero.
        /// </summary>
        [FieldOffset(0)]
        public byte ByteAt0;

        [FieldOffset(1)]
        public byte ByteAt1;


        [FieldOffset(2)]
        public byte ByteAt2;

        [FieldOffset(3)]
        public byte ByteAt3;

        [FieldOffset(4)]
        public byte ByteAt4;

        [FieldOffset(5)]
        public byte ByteAt5;

        [FieldOffset(6)]
        public byte ByteAt6;

        [FieldOffset(7)]
        public byte ByteAt7;


    }
}
