using Domain.Core.Serialization;

namespace Bellero.Core.ImportReaderWriter
{
    /// <summary>The factory of project database writers that the domain services hand out (no caller asks more of it yet).</summary>
    public class DbWriterFactory : IDbWriterFactory
    {
    }
}
