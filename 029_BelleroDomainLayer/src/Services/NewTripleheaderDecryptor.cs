/*
 * Reads the format ReleaseCodecService writes: it skips the clear header, Triple DES–decrypts the
 * rest with CodecHeaders.Property and CodecHeaders.Method as key and IV, then inflates the result
 * into the output.
 */
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface.Services;

using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace Bellero.DomainLayer.Services
{
    public class NewTripleheaderDecryptor : IDecryptor
    {
        public void Decrypt(Stream inputStream, Stream outputStream)
        {
            // The seek is needed because the factory left the position after its ten-byte read and
            // the header bytes are not ciphertext.
            inputStream.Seek(CodecHeaders.NewTripleDesHeader.Length, SeekOrigin.Begin);
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                using (ICryptoTransform transform = tdes.CreateDecryptor(CodecHeaders.Property, CodecHeaders.Method))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(inputStream, transform, CryptoStreamMode.Read))
                    {
                        // leaveOpen is true because the surrounding using block disposes the
                        // crypto stream.
                        using (DeflateStream deflateStream = new DeflateStream(cryptoStream, CompressionMode.Decompress, true))
                        {
                            deflateStream.CopyTo(outputStream);
                        }
                    }
                }
            }
        }
    }
}
