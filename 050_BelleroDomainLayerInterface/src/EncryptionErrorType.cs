namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// None is 3, not 0, so a default (zero) value of this type means InvalidImport rather than no
    /// error.
    /// </summary>
    public enum EncryptionErrorType
    {
        /// <summary>
        /// Invalid Import of certificate.
        /// </summary>
        InvalidImport = 0,

        /// <summary>
        /// Invalid .der file.
        /// </summary>
        InvalidFile = 1,

        /// <summary>
        /// Invalid .key file.
        /// </summary>
        InvalidKey = 2,

        /// <summary>
        /// None
        /// </summary>
        None = 3
    }
}
