using Domain.Core.Helpers;

namespace Bellero.Core.ImportReaderWriter
{
    /// <summary>The factory of CSV readers that the domain services hand out (no caller asks more of it yet).</summary>
    public class CsvReaderFactory : ICsvReaderFactory
    {
    }
}
