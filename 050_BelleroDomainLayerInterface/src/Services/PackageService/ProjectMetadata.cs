/*
 * Groups the encryption settings, the signature settings and a hint string into one settable
 * container.
 */
namespace Bellero.DomainLayer.Interface.Services.PackageService
{
    public class ProjectMetadata
    {
        public EncryptionInfo EncryptionInfo { get; set; }

        public SignatureInfo SignatureInfo { get; set; }

        public string Hint { get; set; }
    }
}
