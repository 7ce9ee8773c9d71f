/*
 * Settable signature parameters whose defaults are applied at construction. Salt and Signature
 * start null until assigned.
 */
namespace Bellero.DomainLayer.Interface.Services.PackageService
{
    public class SignatureInfo
    {
        public string HashingAlgorithm { get; set; } = "HMAC512";

        public int KeySize { get; set; } = 32;

        public int SaltSize { get; set; } = 16;

        public int SpinCount { get; set; } = 50000;

        public string Salt { get; set; }

        public string Signature { get; set; }
    }
}
