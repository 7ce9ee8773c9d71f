namespace Bellero.DomainLayer.Interface.Services
{
    using System.IO;

    /// <summary>Interface for decryptor</summary>
    public interface IDecryptor
    {
        /// <summary>Decrypts the specified input stream.</summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="outputStream">The output stream.</param>
        void Decrypt(Stream inputStream, Stream outputStream);
    }
}
