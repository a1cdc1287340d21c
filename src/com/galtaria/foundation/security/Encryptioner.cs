/*
 * Copies the requested slice of source into its own array, runs it through a new DataEncrypt on
 * each call, and appends the output to dest with writeBytes.
 */
using System;
using com.galtaria.foundation.buffer;
using com.talrerex.HurricaneXOL.Engine;

namespace com.galtaria.foundation.security
{
    /// <summary>
    /// Encrypts or decrypts a slice of bytes with DataEncrypt and writes the result into dest.
    /// </summary>
    public static class Encryptioner
    {
        public static void Encrypto(byte[] source, int offset, int count, ByteArray dest)
        {
            byte[] result = new DataEncrypt().Encrypto(Slice(source, offset, count));
            dest.writeBytes(result, 0, result.Length);
        }

        public static void Decrypto(byte[] source, int offset, int count, ByteArray dest)
        {
            byte[] result = new DataEncrypt().Decrypto(Slice(source, offset, count));
            dest.writeBytes(result, 0, result.Length);
        }

        private static byte[] Slice(byte[] source, int offset, int count)
        {
            // BlockCopy throws ArgumentException when offset + count runs past the end of source;
            // a count of 0 gives an empty slice.
            byte[] bytes = new byte[count];
            Buffer.BlockCopy(source, offset, bytes, 0, count);
            return bytes;
        }
    }
}
