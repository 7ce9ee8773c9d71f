namespace Bellero.DomainLayer.Interface.Services
{
    using Bellero.Utilities;

    using System.IO;

    /// <summary>Represents a interface for Decryptor Factory.</summary>
    public interface IDecryptorFactory
    {
        /// <summary>Gets the specified decrypt stream.</summary>
        /// <param name="inputStream">Type of Stream.</param>
        /// <returns>Instance of IDecrypt</returns>
        IDecryptor GetStreamDecrypt(Stream inputStream);
    }
}
