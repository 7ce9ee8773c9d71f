/*
 * Contract for encrypting or decrypting one stream into another, with the caller supplying both
 * streams.
 */
using System.IO;
using System.Security.Cryptography;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.LanreLix.Interfaces
{
    public interface ICodecService
    {
        void Decrypt(Stream inputStream, Stream outputStream);
        void Encrypt(Stream inputStream, Stream outputStream);
    }
}
