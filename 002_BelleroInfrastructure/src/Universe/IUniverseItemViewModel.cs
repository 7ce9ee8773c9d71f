#region Using Directives

using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models.Universe;
using BRASANO.MiviTia.Interfaces.Internal;

#endregion

namespace Bellero.Infrastructure.Universe
{
    /// <summary>
    /// Provides one section of the project tree; edits go through undo and redo.
    /// </summary>
    public interface IUniverseItemViewModel : IUndoable
    {
        #region Properties

        /// <summary>
        /// Whether Copy may run now; CanDelete and CanPaste do the same for Delete and Paste.
        /// </summary>
        bool CanCopy { get; }

        bool CanDelete { get; }

        bool CanPaste { get; }

        /// <summary>
        /// Gets the header to show in the navigation bar
        /// </summary>
        string Header { get; }

        /// <summary>
        /// Image shown for this section.
        /// </summary>
        string ItemImageSource { get; }

        /// <summary>
        /// Collection of module data
        /// </summary>
        ObservableCollection<IUniverseItem> ModuleData { get; }

        /// <summary>
        /// Position of the section in the tree; lower values come first.
        /// </summary>
        int OrderID { get; }

        /// <summary>
        /// Root item of the ViewModel
        /// </summary>
        /// <remarks>
        /// Can be null if the view model is no root item provider
        /// </remarks>
        IUniverseItem RootUniverseItem { get; }

        /// <summary>
        /// Selected UniverseItems
        /// </summary>
        ObservableCollection<IUniverseItem> SelectedItems { get; set; }

        /// <summary>
        /// Whether Search and ClearSearch do anything for this section.
        /// </summary>
        bool SupportsSearch { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// True if this view model handles the item, so a click can be routed to it.
        /// </summary>
        bool CanHandleUniverseItem(IUniverseItem item);

        /// <summary>
        /// Used to clear all UniverseItemViewModel bindings
        /// </summary>
        void Clear();

        /// <summary>
        /// Ends the search and shows all items again.
        /// </summary>
        void ClearSearch();

        void Copy();

        void Delete();

        /// <summary>
        /// Called when an item is double clicked, usually to open it.
        /// </summary>
        void OnDoubleClicked(IUniverseItem item);

        void OnSingleClicked(IUniverseItem item);

        void Paste();

        /// <summary>
        /// Filters the items by the text.
        /// </summary>
        void Search(string searchText);

        #endregion Methods
    }
}
