namespace Domain.Core.Helpers
{
    /// <summary>
    /// Writes CSV files for the exports.
    /// </summary>
    public interface ICsvWriter
    {
    }
}
