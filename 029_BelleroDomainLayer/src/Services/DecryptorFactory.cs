/*
 * Picks a decryptor by comparing the stream's first ten bytes with the two known codec headers,
 * and falls back to a plain copy when neither matches.
 */
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface.Services;

using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services
{
    public class DecryptorFactory:IDecryptorFactory
    {
        public IDecryptor GetStreamDecrypt(Stream inputStream)
        {
            var header = new byte[10];
            // This leaves the stream past the header, but every decryptor seeks before reading, so
            // the stream must be seekable.
            inputStream.Read(header, 0, 10);

            if (header.SequenceEqual(CodecHeaders.TripleDesHeader))
            {
                return new TripleheaderDecryptor();
            }
            if (header.SequenceEqual(CodecHeaders.NewTripleDesHeader))
            {
                return new NewTripleheaderDecryptor();
            }
            return new Decryptor();
        }
    }
}
