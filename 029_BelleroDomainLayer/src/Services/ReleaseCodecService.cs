/*
 * Writes the release format: the NewTripleDesHeader bytes in clear, then the input
 * deflate-compressed and Triple DES–encrypted, which NewTripleheaderDecryptor reverses.
 */
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface.Services;

using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace Bellero.DomainLayer.Services
{
    public class ReleaseCodecService : CodecService
    {
        public ReleaseCodecService(IDecryptorFactory decodeFactory) : base(decodeFactory) { }

        public override void Encrypt(Stream inputStream, Stream outputStream)
        {
            outputStream.Write(CodecHeaders.NewTripleDesHeader, 0, CodecHeaders.NewTripleDesHeader.Length);
            using (ICryptoTransform transform = TripleDES.Create().CreateEncryptor(CodecHeaders.Property, CodecHeaders.Method))
            {
                using (CryptoStream cryptoStream = new CryptoStream(outputStream, transform, CryptoStreamMode.Write))
                {
                    // The deflate stream is disposed first, so its final compressed block reaches
                    // the crypto stream before that stream is disposed and writes its last padded
                    // block; reversing the order would cut the output short.
                    using (DeflateStream deflateStream = new DeflateStream(cryptoStream, CompressionMode.Compress, true))
                    {
                        inputStream.CopyTo(deflateStream);
                    }
                }
            }
        }
    }
}
