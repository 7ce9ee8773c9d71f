namespace Domain.Core.Serialization
{
    /// <summary>
    /// Encrypts and decrypts what the project database stores.
    /// </summary>
    public interface IDbCryptoService
    {

    }
}
