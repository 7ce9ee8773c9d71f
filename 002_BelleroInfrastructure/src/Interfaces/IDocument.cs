using System.Collections.Generic;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// A view model shown as a document; a context change to it is a switch to that document.
    /// </summary>
    public interface IDocument
    {
        string Id { get; }

        /// <summary>
        /// Set by the main view model when the document's tab is brought to the front.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// The tool view models this document shows beside it; the other non-global tools are
        /// hidden while it is active, and null leaves them as they are.
        /// </summary>
        IList<object> GetToolboxViewModels();
    }
}
