/*
 * Declares stream encryption and signing with a SecureString password. Encrypt returns an
 * EncryptionInfo that Decrypt, GenerateSignature and ValidateSignature each take back, and
 * ValidateSignature also takes the SignatureInfo returned by GenerateSignature.
 */
using System.IO;
using System.Security;

namespace Bellero.DomainLayer.Interface.Services.PackageService
{
    public interface ICryptoService
    {
        EncryptionInfo Encrypt(Stream inputStream, Stream outputStream, SecureString password);
        void Decrypt(Stream inputStream, Stream outputStream, EncryptionInfo encryptionInfo, SecureString password);
        SignatureInfo GenerateSignature(Stream inputStream, EncryptionInfo encryptionInfo, SecureString password);
        bool ValidateSignature(Stream inputStream, SecureString password, EncryptionInfo encryptionInfo, SignatureInfo signatureInfo);
    }
}
