/*
 * Encrypts and decrypts with AES, keeping the key in gAes and putting a fresh IV in front of each
 * message, so Decrypt needs only the shared key; the string overloads wrap the byte methods with
 * UTF-8 and Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DataTransfer.Cryptography
{
    /// <summary>
    /// AES with a 256 bit key. Each message carries its own random IV in front of the cipher
    /// text, so both ends only share EncryptionKeys.
    /// </summary>
    public class SymCryptoEngine : IDisposable
    {
        Aes gAes;

        public SymCryptoEngine()
        {
            gAes = Aes.Create();
            gAes.KeySize = 256;
        }

        /// <summary>
        /// The key as Base64 (44 characters); setting it takes the other end's key.
        /// </summary>
        public string EncryptionKeys
        {
            get { return Convert.ToBase64String(gAes.Key); }
            set { gAes.Key = Convert.FromBase64String(value); }
        }

        public void GenerateKeys()
        {
            gAes.GenerateKey();
        }

        public byte[] Encrypt(ref byte[] Data)
        {
            // A new IV per call makes equal plaintexts encrypt differently.
            gAes.GenerateIV();
            using (MemoryStream Output = new MemoryStream())
            {
                Output.Write(gAes.IV, 0, gAes.IV.Length);
                // Disposing the CryptoStream writes the last padded block and closes Output;
                // ToArray still works on a closed MemoryStream.
                using (CryptoStream Crypt = new CryptoStream(Output, gAes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    Crypt.Write(Data, 0, Data.Length);
                }
                return Output.ToArray();
            }
        }

        public byte[] Decrypt(ref byte[] Data)
        {
            // BlockSize is 128 bits, so the IV is 16 bytes; a 5-byte message encrypts to 32 bytes,
            // and bytes 16 to 31 are the cipher text.
            byte[] IV = new byte[gAes.BlockSize / 8];
            Buffer.BlockCopy(Data, 0, IV, 0, IV.Length);
            // The IV read from the message is passed in, leaving gAes.IV as the last Encrypt set
            // it.
            using (ICryptoTransform Decryptor = gAes.CreateDecryptor(gAes.Key, IV))
            {
                return Decryptor.TransformFinalBlock(Data, IV.Length, Data.Length - IV.Length);
            }
        }

        public string Encrypt(string Text)
        {
            byte[] Data = Encoding.UTF8.GetBytes(Text);
            return Convert.ToBase64String(Encrypt(ref Data));
        }

        public string Decrypt(string Text)
        {
            byte[] Data = Convert.FromBase64String(Text);
            return Encoding.UTF8.GetString(Decrypt(ref Data));
        }

        public void Dispose()
        {
            gAes.Dispose();
        }
    }
}
