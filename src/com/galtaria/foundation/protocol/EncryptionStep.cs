/*
 * Decrypts incoming packages whose header carries ENCRYPTED, and encrypts outgoing ones. Decoding
 * rewinds and reads the header to get the flag, then decrypts everything after the first 8 bytes
 * into a new buffer. Encoding returns the input unchanged only when NeedFlag is true and
 * NEEDENCRYPTION is absent; otherwise it encrypts the whole buffer and flags the result ENCRYPTED.
 */
using System;

using com.galtaria.foundation.buffer;
using com.galtaria.foundation.channels;
using com.galtaria.foundation.security;

namespace com.galtaria.foundation.protocol
{
    public sealed class EncryptionStep : IPipelineStep
    {
        private bool _needFlag = true;

        public bool NeedFlag
        {
            get { return this._needFlag; }
            set { this._needFlag = value; }
        }

        public ByteArray DecodePackage(ByteArray bufferIn, IConnection target)
        {
            bufferIn.Rewind();
            bufferIn.ReadHeader();

            if (BufferHelper.TestFlag(bufferIn.Flag, BufferFlag.ENCRYPTED))
            {
                ByteArray decrypted = new ByteArray(true);
                // For a 40-byte package, 32 bytes from offset 8 are decrypted.
                Encryptioner.Decrypto(bufferIn.Buffer, 8, bufferIn.Length - 8, decrypted);
                return decrypted;
            }
            else
            {
                return bufferIn;
            }
        }

        public ByteArray EncodePackage(ByteArray buffer, IConnection target)
        {
            ByteArray encrypted = new ByteArray();

            if (!BufferHelper.TestFlag(buffer.Flag, BufferFlag.NEEDENCRYPTION) && this._needFlag)
            {
                // With NeedFlag false this return never happens, so every outgoing buffer is
                // encrypted.
                return buffer;
            }

            Encryptioner.Encrypto(buffer.Buffer, 0, buffer.Length, encrypted);
            encrypted.Flag = BufferHelper.SetFlag(encrypted.Flag, BufferFlag.ENCRYPTED, true);

            return encrypted;
        }
    }
}
