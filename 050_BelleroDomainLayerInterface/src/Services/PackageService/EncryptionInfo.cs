namespace Bellero.DomainLayer.Interface.Services.PackageService
{
    /// <summary>
    /// The defaults describe AES-256-CBC with PKCS7 padding and PBKDF2 key derivation; changing
    /// them changes how existing packages read.
    /// </summary>
    public class EncryptionInfo
    {
        public string IV { get; set; }

        /// <summary>
        /// The name says 256-bit while KeySize defaults to 16; derivation and cipher code must
        /// agree on which value governs.
        /// </summary>
        public string EncryptionAlgorithm { get; set; } = "Aes256CbcPkcs7";

        /// <summary>
        /// The derivation function used to calculate the key
        /// </summary>
        public string PasswordDerivationFunction { get; set; } = "PBKDF2 ";

        /// <summary>
        /// The number of times to iterate the hashing algorithm when computing the key
        /// </summary>
        public int SpinCount { get; set; } = 50000;

        /// <summary>
        /// The hashing algorithm used by the key derivation function to compute the key
        /// </summary>
        public string HashAlgorithm { get; set; } = "HMAC512";

        /// <summary>
        /// The key size to use when computing the key derivation function
        /// </summary>
        public int KeySize { get; set; } = 16;

        /// <summary>
        /// The salt to use when calculating the key derivation function
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// The block size for the block either in number of bytes or 128-bit blocks
        /// </summary>
        public int BlockSize { get; set; } = 16;
    }
}
