/*
 * Passes content with no recognised header through unchanged, rewinding first because
 * DecryptorFactory has already read the first ten bytes.
 */
using Bellero.DomainLayer.Interface.Services;
using System.IO;

namespace Bellero.DomainLayer.Services
{
    public class Decryptor : IDecryptor
    {
        public void Decrypt(Stream inputStream, Stream outputStream)
        {
            inputStream.Seek(0, SeekOrigin.Begin);
            inputStream.CopyTo(outputStream);
        }
    }
}
