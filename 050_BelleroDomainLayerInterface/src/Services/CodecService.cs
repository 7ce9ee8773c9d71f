/*
 * Abstract base that decrypts by asking the injected factory for a decryptor chosen for the input
 * stream, then passing both streams to it. Encryption is left to subclasses.
 */
using System.IO;

namespace Bellero.DomainLayer.Interface.Services
{
    public abstract class CodecService
    {
        protected IDecryptorFactory DecodeFactory;

        protected CodecService(IDecryptorFactory decodeFactory)
        {
            DecodeFactory = decodeFactory;
        }

        public void Decrypt(Stream inputStream, Stream outputStream)
        {
            DecodeFactory.GetStreamDecrypt(inputStream).Decrypt(inputStream, outputStream);
        }

        public abstract void Encrypt(Stream inputStream, Stream outputStream);
    }
}
