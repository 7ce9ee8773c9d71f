using Domain.Core.Serialization;

namespace Bellero.Core.ImportReaderWriter
{
    /// <summary>The factory of project database readers that the domain services hand out (no caller asks more of it yet).</summary>
    public class DbReaderFactory : IDbReaderFactory
    {
    }
}
