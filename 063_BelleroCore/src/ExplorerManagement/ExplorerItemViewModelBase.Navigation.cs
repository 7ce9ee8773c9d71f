using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>
    /// One module's branch of the project explorer: the items it loads, the edits it allows on them, and the
    /// navigation between its items and the views that show them.
    /// </summary>
    public abstract partial class ExplorerItemViewModelBase
    {
        private bool _isExpanded;

        /// <summary>The explorer that holds this branch; set when the explorer adds it.</summary>
        public ExplorerItemViewModelManagerBase Parent { get; internal set; }

        public abstract IList<ExplorerItemBase> Children { get; }

        /// <summary>The store (project) whose objects the branch shows.</summary>
        public abstract StoreInfo StoreInfo { get; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        /// <summary>Loads the branch's items, once the explorer holds the branch.</summary>
        public abstract Task LoadData();

        /// <summary>Runs after <see cref="LoadData"/>.</summary>
        public virtual Task AfterLoad() => Task.CompletedTask;

        public virtual void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
        }

        /// <summary>The items of the branch that show what a navigation request names (none when it names none of them).</summary>
        public Task<IList<ExplorerItemBase>> GetMatchingExplorerItems(NavigateToViewEventArgs arg) =>
            GetMatchingExplorerItemsOverride(arg ?? throw new ArgumentNullException(nameof(arg)));

        protected abstract Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg);

        /// <summary>The navigation request that opens the view of an item; <see langword="null"/> for an item without one.</summary>
        public NavigateToViewEventArgs CreateNavigationEventArgs(ExplorerItemBase explorerItem) =>
            explorerItem == null ? null : CreateNavigationEventArgsOverride(explorerItem);

        protected virtual NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem) => null;

        /// <summary>Whether the objects of a type and ids stand in this branch.</summary>
        public Task<bool> DoesObjectsExistAsync(ObjectType objectType, IList<Guid> ids) => DoesObjectsExistOverrideAsync(objectType, ids);

        protected virtual Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids) => Task.FromResult(false);

        /// <summary>The objects that the selected items stand for (what the property inspector shows).</summary>
        protected virtual Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems) =>
            Task.FromResult<IList<PropertyObject>>(new List<PropertyObject>());

        /// <summary>Whether an item may join a selection of several: only items of this branch may.</summary>
        public virtual bool CanMultiSelect(ExplorerItemBase explorerItem) => explorerItem?.Root == this;

        public virtual bool CanCut() => CanCopy() && CanDelete();

        public abstract bool CanDelete();

        public abstract Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        public abstract bool CanCopy();

        public abstract Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default);

        public abstract bool CanPaste(ClipboardInfo clipboardInfo);

        public abstract bool BeforePaste(ClipboardInfo clipboardInfo);

        public abstract Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default);

        /// <summary>The items of type <typeparamref name="T"/> among <paramref name="items"/> and all the nodes under them, parents first.</summary>
        protected static IEnumerable<T> FlattenChildrenOfType<T>(IEnumerable<ExplorerItemBase> items) where T : ExplorerItemBase
        {
            foreach (var item in items)
            {
                if (item is T match)
                {
                    yield return match;
                }

                foreach (var child in FlattenChildrenOfType<T>(item.Children))
                {
                    yield return child;
                }
            }
        }
    }
}
