namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// An error collected while importing (IImportResult.ErrorLogList).
    /// </summary>
    public interface IImportErrorLog
    {
    }
}
