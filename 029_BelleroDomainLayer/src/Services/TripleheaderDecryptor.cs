/*
 * Reads content tagged with TripleDesHeader: it skips the leading header, Triple DES–decrypts the
 * rest with the shared key and IV, and writes the plaintext without decompressing.
 */
using System.IO;
using System.Security.Cryptography;

using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services
{
    public class TripleheaderDecryptor : IDecryptor
    {
        public void Decrypt(Stream inputStream, Stream outputStream)
        {
            inputStream.Seek(CodecHeaders.NewTripleDesHeader.Length, SeekOrigin.Begin);
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                using (ICryptoTransform transform = tdes.CreateDecryptor(CodecHeaders.Property, CodecHeaders.Method))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(inputStream, transform, CryptoStreamMode.Read))
                    {
                        // Unlike the newer format there is no deflate stage, so the decrypted
                        // bytes go straight to the output.
                        cryptoStream.CopyTo(outputStream);
                    }
                }
            }
        }
    }
}
