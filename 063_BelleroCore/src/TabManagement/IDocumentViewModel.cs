using System;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;

namespace Bellero.Core.TabManagement
{
    /// <summary>A document that a navigation opens: it shows what the matching explorer item stands for.</summary>
    public interface IDocumentViewModel
    {
        /// <param name="selectedExplorerItem">The explorer item that matched the navigation.</param>
        /// <param name="selectionRequired">Whether the document selects the objects the navigation names.</param>
        Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired);
    }

    /// <summary>A view model whose objects stand in one screen.</summary>
    public interface IScreenAssociated
    {
        /// <summary>The screen's id; <see cref="Guid.Empty"/> when the objects stand in none.</summary>
        Guid ScreenUniqueId { get; }
    }
}
