using Domain.Core.Serialization;

namespace Bellero.Core.ImportReaderWriter
{
    /// <summary>The project database crypto service that the domain services hand out (no caller asks more of it yet).</summary>
    public class DbCryptoService : IDbCryptoService
    {
    }
}
