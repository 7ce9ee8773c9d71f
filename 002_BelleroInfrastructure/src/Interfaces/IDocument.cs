namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// A view model shown as a document; a context change to it is a switch to that document.
    /// </summary>
    public interface IDocument
    {
        string Id { get; }
    }
}
