namespace Domain.Core.Common
{
    /// <summary>
    /// Checks that shipped files carry the maker's signature and match the shipped checksums.
    /// </summary>
    public interface ISignatureValidator
    {
        bool VerifySignature(string providedFilePath);

        bool VerifyChecksum();
    }
}
