namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// A document that tells when the data it shows has changed.
    /// </summary>
    public interface IDocumentChangedNotification
    {
    }
}
