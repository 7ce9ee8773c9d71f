/*
 * A codec for debug builds whose Encrypt copies the input unchanged from its current position,
 * with no header; only Encrypt is overridden here.
 */
using Bellero.DomainLayer.Interface.Services;

using System.IO;

namespace Bellero.DomainLayer.Services
{
    public class DebugCodecService : CodecService
    {
        public DebugCodecService(IDecryptorFactory decodeFactory) : base(decodeFactory) { }

        public override void Encrypt(Stream inputStream, Stream outputStream)
        {
            inputStream.CopyTo(outputStream);
        }
    }
}
