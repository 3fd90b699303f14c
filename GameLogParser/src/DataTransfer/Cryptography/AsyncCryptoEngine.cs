using System;
using System.Security.Cryptography;

namespace DataTransfer.Cryptography
{
    /// <summary>
    /// RSA: the local key pair decrypts, the remote end's public key encrypts. Used only for the
    /// handshake, where the client sends its symmetric key.
    /// </summary>
    public class AsyncCryptoEngine : IDisposable
    {
        RSACryptoServiceProvider gLocalKeys = new RSACryptoServiceProvider(2048);
        RSACryptoServiceProvider gRemoteKey;

        public string GetLocalPublicKey()
        {
            return gLocalKeys.ToXmlString(false);
        }

        public void SetRemotePublicKey(string PublicKey)
        {
            gRemoteKey = new RSACryptoServiceProvider();
            gRemoteKey.FromXmlString(PublicKey);
        }

        public byte[] Encrypt(ref byte[] Data)
        {
            return gRemoteKey.Encrypt(Data, true);
        }

        public byte[] Decrypt(ref byte[] Data)
        {
            return gLocalKeys.Decrypt(Data, true);
        }

        public void Dispose()
        {
            gLocalKeys.Dispose();
            if (gRemoteKey != null)
            {
                gRemoteKey.Dispose();
            }
        }
    }
}
