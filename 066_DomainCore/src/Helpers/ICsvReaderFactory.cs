namespace Domain.Core.Helpers
{
    /// <summary>
    /// Creates readers of CSV files for the imports.
    /// </summary>
    public interface ICsvReaderFactory
    {

    }
}
