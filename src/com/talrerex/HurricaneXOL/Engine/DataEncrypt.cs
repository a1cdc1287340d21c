/*
 * Encrypts and decrypts strings, byte arrays and memory streams with a Rijndael cipher whose key
 * and IV come from two strings held by the instance. Before every operation the strings are cut or
 * space-padded to the cipher's key and IV sizes, turned into ASCII bytes and loaded into the one
 * shared algorithm object. Because of this, instances built with the same two strings produce and
 * reverse the same ciphertext. String input passes through UTF-8 and Base64, while array and
 * stream input is transformed as raw bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace com.talrerex.HurricaneXOL.Engine
{
    public class DataEncrypt
    {
        /// <summary>
        /// Text the key bytes are built from. Only its first key-length characters count.
        /// </summary>
        private string Key;
        private string IV;
        private SymmetricAlgorithm Alg;

        /// <summary>
        /// Stores the strings as given. A null string fails only later, when GetKey or GetIV reads
        /// its length.
        /// </summary>
        public DataEncrypt(string key, string iv)
        {
            this.Key = "";
            this.IV = "";
            this.Alg = new RijndaelManaged();
            this.Key = key;
            this.IV = iv;
        }
        /// <summary>
        /// Uses the key and IV strings built into the class.
        /// </summary>
        public DataEncrypt()
        {
            this.Key = "";
            this.IV = "";
            this.Alg = new RijndaelManaged();
            this.Key = "<ENCRYPTION_KEY>";
            this.IV = "<ENCRYPTION_IV>";
        }

        public string GetKey()
        {
            return this.Key;
        }

        public string GetIV()
        {
            return this.IV;
        }

        /// <summary>
        /// GenerateKey is called only to learn the key length in bytes for the current key size,
        /// and the random key is then discarded. With RijndaelManaged's default 256-bit size the
        /// length is 32, so "abc" becomes "abc" plus 29 spaces, and a 40-character key keeps its
        /// first 32 characters. ASCII gives one byte per character, so the result matches the key
        /// size; characters outside ASCII become '?'.
        /// </summary>
        private byte[] GetKey(SymmetricAlgorithm Alg)
        {
            string S = this.Key;
            Alg.GenerateKey();
            byte[] Rgbkey = Alg.Key;
            int KeyLength = Rgbkey.Length;
            if (S.Length > KeyLength)
            {
                S = S.Substring(0, KeyLength);
            }
            else if (S.Length < KeyLength) S = S.PadRight(KeyLength, ' ');
            return System.Text.ASCIIEncoding.ASCII.GetBytes(S);
        }

        /// <summary>
        /// Shapes the IV string the same way as the key, against the IV length, which is the
        /// 16-byte block size by default.
        /// </summary>
        private byte[] GetIV(SymmetricAlgorithm Alg)
        {
            string S = this.IV;
            Alg.GenerateIV();
            byte[] RgbkeyIV = Alg.IV;
            int KeyIVLength = RgbkeyIV.Length;
            if (S.Length > KeyIVLength)
            {
                S = S.Substring(0, KeyIVLength);
            }
            else if (S.Length < KeyIVLength) S = S.PadRight(KeyIVLength, ' ');
            return System.Text.ASCIIEncoding.ASCII.GetBytes(S);
        }

        /// <summary>
        /// Returns Base64 of the ciphertext. With the default CBC mode and PKCS7 padding, a 5-byte
        /// input gives 16 bytes (24 Base64 characters), and a 16-byte input gives 32 bytes.
        /// </summary>
        public string Encrypto(string Source)
        {
            byte[] bIn = System.Text.Encoding.UTF8.GetBytes(Source);
            MemoryStream ms = new MemoryStream();
            // Key and IV are reloaded on every call, so Decrypto with the same strings reverses
            // this.
            this.Alg.Key = GetKey(this.Alg);
            this.Alg.IV = GetIV(this.Alg);
            ICryptoTransform encrypto = this.Alg.CreateEncryptor();
            CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
            cs.Write(bIn, 0, bIn.Length);
            // FlushFinalBlock writes the padded last block; without it the tail of the data would
            // be missing from ms.
            cs.FlushFinalBlock();
            ms.Close();
            // ToArray still returns the buffer after Close.
            byte[] bOut = ms.ToArray();
            return Convert.ToBase64String(bOut);
        }

        public byte[] Encrypto(byte[] byteIn)
        {
            MemoryStream ms = new MemoryStream();
            this.Alg.Key = GetKey(this.Alg);
            this.Alg.IV = GetIV(this.Alg);
            ICryptoTransform encrypto = this.Alg.CreateEncryptor();
            CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
            cs.Write(byteIn, 0, byteIn.Length);
            cs.FlushFinalBlock();
            ms.Close();
            byte[] bOut = ms.ToArray();
            return bOut;
        }

        /// <summary>
        /// Reads the whole input from position zero, whatever its current position, and returns a
        /// new stream positioned at its start.
        /// </summary>
        public MemoryStream Encrypto(System.IO.MemoryStream inputStream)
        {

            byte[] bIn = new byte[(int)inputStream.Length];
            inputStream.Position = 0;
            inputStream.Read(bIn, 0, ((int)(inputStream.Length)));

            MemoryStream ms = new MemoryStream();
            this.Alg.Key = GetKey(this.Alg);
            this.Alg.IV = GetIV(this.Alg);
            ICryptoTransform encrypto = this.Alg.CreateEncryptor();
            CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
            cs.Write(bIn, 0, bIn.Length);
            cs.FlushFinalBlock();
            ms.Close();
            byte[] bOut = ms.ToArray();
            MemoryStream outputStream = new MemoryStream(bOut);
            return outputStream;
        }

        public string Decrypto(string Source)
        {
            // Throws FormatException if Source is not valid Base64.
            Byte[] bIn = Convert.FromBase64String(Source);
            MemoryStream ms = new MemoryStream(bIn, 0, bIn.Length);
            this.Alg.Key = GetKey(this.Alg);
            this.Alg.IV = GetIV(this.Alg);
            ICryptoTransform decrypto = this.Alg.CreateDecryptor();
            CryptoStream cs = new CryptoStream(ms, decrypto, CryptoStreamMode.Read);
            // StreamReader decodes the plaintext as UTF-8 by default, matching Encrypto(string).
            StreamReader sr = new StreamReader(cs);
            return sr.ReadToEnd();
        }

        /// <summary>
        /// Decrypts in write mode: the input is read in full from position zero and pushed through
        /// the CryptoStream into ms.
        /// </summary>
        public MemoryStream Decrypto(System.IO.MemoryStream inputStream)
        {
            MemoryStream ms = new MemoryStream();
            this.Alg.Key = GetKey(this.Alg);
            this.Alg.IV = GetIV(this.Alg);
            ICryptoTransform encrypto = this.Alg.CreateDecryptor();
            CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
            byte[] bIn = new byte[(int)inputStream.Length];
            inputStream.Position = 0;
            inputStream.Read(bIn, 0, ((int)(inputStream.Length)));
            cs.Write(bIn, 0, bIn.Length);
            // Closing the CryptoStream flushes the final block and strips the padding before ms is
            // read.
            cs.Close();
            ms.Close();
            byte[] bOut = ms.ToArray();

            MemoryStream outputStream = new MemoryStream(bOut);
            return outputStream;
        }
        /// <summary>
        /// Reverses Encrypto(byte[]). The input must be whole-block ciphertext made with the same
        /// key and IV strings.
        /// </summary>
        public byte[] Decrypto(byte[] byteIn)
        {
            MemoryStream ms = new MemoryStream();
            this.Alg.Key = GetKey(this.Alg);
            this.Alg.IV = GetIV(this.Alg);
            ICryptoTransform decrypto = this.Alg.CreateDecryptor();
            CryptoStream cs = new CryptoStream(ms, decrypto, CryptoStreamMode.Write);
            cs.Write(byteIn, 0, byteIn.Length);
            cs.Close();
            ms.Close();
            byte[] bOut = ms.ToArray();
            return bOut;
        }
    }
}
