using Domain.Core.Helpers;

namespace Bellero.Core.ImportReaderWriter
{
    /// <summary>The CSV writer that the domain services hand out (no caller asks more of it yet).</summary>
    public class CsvWriter : ICsvWriter
    {
    }
}
