using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.PropertyInspector;
using Bellero.Core.UndoRedo;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>
    /// The explorer's edits, property hooks and search: by default it allows no edit and gives no objects; an explorer
    /// overrides them (the project explorer hands them to the branch of its selection).
    /// </summary>
    public abstract partial class ExplorerItemViewModelManagerBase
    {
        private string _searchText = string.Empty;

        /// <summary>An explorer that the container creates without arguments works with the application's service provider.</summary>
        protected ExplorerItemViewModelManagerBase()
            : this(UIServiceProvider.Instance)
        {
        }

        /// <summary>The objects the property inspector shows: the application's selection, which the explorer's selection fills.</summary>
        public SelectionContext SelectionContext => AppContextProvider.SelectionContext;

        /// <summary>An explorer selects its items at once.</summary>
        public virtual bool IsSelectionInProgress => false;

        Task<BackupData> TabManagement.IEditable.Copy(UndoableAction undoableAction) => Copy(undoableAction);

        Task TabManagement.IEditable.Delete(UndoableAction undoableAction) => Delete(undoableAction);

        Task TabManagement.IEditable.Paste(ClipboardInfo clipboardInfo) => Paste(clipboardInfo);

        /// <summary>The text of the explorer's search; empty while no search is active.</summary>
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value ?? string.Empty);
        }

        public virtual bool CanDelete() => false;

        public virtual bool CanCut() => CanCopy() && CanDelete();

        public virtual Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public virtual bool CanCopy() => false;

        public virtual Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default) => Task.FromResult<BackupData>(null);

        public virtual bool CanPaste(ClipboardInfo clipboardInfo) => false;

        public virtual bool BeforePaste(ClipboardInfo clipboardInfo) => false;

        public virtual Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default) => Task.CompletedTask;

        /// <summary>The editors of the selection's own properties; <see langword="null"/> for the default editors.</summary>
        public virtual IPropertyEditorProvider GetPropertyEditorProvider() => null;

        /// <summary>The undoable step that applies an edit of the property inspector; <see langword="null"/> when there is none.</summary>
        public Task<UndoCommand> CreatePatchCommandAsync(ApplyPatchParamsBase patchParams) =>
            CreatePatchCommandOverrideAsync(patchParams ?? throw new ArgumentNullException(nameof(patchParams)));

        protected virtual Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams) => Task.FromResult<UndoCommand>(null);

        /// <summary>The current objects that the infos name.</summary>
        public Task<IList<PropertyObject>> GetPropertyObjectsAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default) =>
            GetPropertyObjectsOverrideAsync(objectInfo ?? throw new ArgumentNullException(nameof(objectInfo)), cancellationToken);

        protected virtual Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken) =>
            Task.FromResult<IList<PropertyObject>>(new List<PropertyObject>());

        /// <summary>Whether the objects of a type and ids stand in the explorer.</summary>
        public Task<bool> DoesObjectsExistAsync(ObjectType objectType, IList<Guid> ids) => DoesObjectsExistOverrideAsync(objectType, ids);

        public virtual Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids) => Task.FromResult(false);

        /// <summary>The user made the explorer the active view.</summary>
        public void OnUserActivatedNotification() => OnUserActivatedNotificationOverride();

        protected virtual void OnUserActivatedNotificationOverride()
        {
        }

        /// <summary>Fills <see cref="SelectionContext"/> with the objects of the selected items.</summary>
        protected async void LoadProperties()
        {
            var branch = SelectedExplorerItemViewModel;
            SelectionContext.Clear();
            if (branch == null)
            {
                return;
            }

            SelectionContext.Select(await branch.PrepareSelectedObjectArgs(SelectedItems.ToList()).ConfigureAwait(true));
        }

        /// <summary>Searches the explorer: expands the branches that hold an item whose name contains <paramref name="text"/>.</summary>
        public virtual void Search(string text)
        {
            SearchText = text;
            if (string.IsNullOrEmpty(SearchText))
            {
                return;
            }

            foreach (var branch in ExplorerItemViewModels)
            {
                if (branch.Children?.Any(c => c.DisplayName?.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0) == true)
                {
                    branch.IsExpanded = true;
                }
            }
        }
    }
}
