/*
 * Manages the project explorer's top-level item view models and stands in for whichever item is
 * selected. Children arriving through AddChildViewModel are held back until the expected number
 * has arrived, then published together in OrderId order and loaded one after another. Clipboard,
 * delete, patch, existence and property-inspector calls are forwarded to
 * SelectedExplorerItemViewModel, with a no-op, false, null or empty result when nothing is
 * selected. Object-modified notifications are replayed on the WPF dispatcher to every child that
 * handles them, and they rerun an active search when a listed object type changed. RemoveAllChild
 * resets the search, the selection, pinning and the item list in one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using static Bellero.Core.AppContextProvider;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Project.ViewModels
{
    public class ProjectExplorerViewModel
        : ExplorerItemViewModelManagerBase, IProjectExplorerViewModelManager, IRequiresGlobalTools, IScreenAssociated, IRequiresObjectModifiedNotification
    {
        #region Private Fields

        /// <summary>
        /// Collects children that AddChildViewModel has received but not yet published. It is null
        /// between batches, created on the first add and set back to null once the batch is
        /// flushed.
        /// </summary>
        private IList<ExplorerItemViewModelBase> _tempExplorerItemHolder;

        /// <summary>
        /// Object types whose modification can change what the current search matches;
        /// OnObjectModified checks against this list before rerunning the search.
        /// </summary>
        private readonly ObjectType[] ExplorerObjectTypes =
        {
            ObjectType.ProjectDashboard,
            ObjectType.ApplicationFolder,
            ObjectType.ApplicationFolderSystem
        };

        #endregion



        #region Implementation of IExplorerItemViewModelBase

        public override string Id => GlobalView.ProjectExplorer.ToString();

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization",
            "TAB_PROJECTEXPLORER_TITLE");

        public override ViewCompositionKey ExplorerViewCompositionKey => ProjectScreenController.ProjectExplorerViewCompositionKey;

        /// <summary>
        /// Built fresh on every read from the environment's current project id, so it follows
        /// project switches. It is null while no project is current.
        /// </summary>
        public override StoreInfo StoreInfo
        {
            get
            {
                var projectId = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>().CurrentProjectId;
                if (projectId != null)
                {
                    return new StoreInfo
                    {
                        StoreType = StoreType.Project,
                        StoreId = projectId.Value
                    };
                }

                return null;
            }
        }

        #endregion

        #region Implementation of IRequiresGlobalTools

        /// <summary>
        /// A new set is returned on each read, so a caller that modifies it does not affect other
        /// callers.
        /// </summary>
        public HashSet<GlobalView> ApplicableGlobalTools => new HashSet<GlobalView>
        {
            GlobalView.Toolbox,
            GlobalView.PropertyInspector,
            GlobalView.BackupRecovery,
            GlobalView.ActivityLog
        };

        #endregion

        #region Implementation of IProjectExplorer

        /// <summary>
        /// Children are not shown one at a time. Each is buffered until
        /// ProjectExplorerConstants.ProjectExplorerItemCount have arrived, then all are added in
        /// OrderId order. For example, with a count of 3 and OrderIds arriving as 2, 0, 1, nothing
        /// appears until the third call, which then adds them as 0, 1, 2.
        /// </summary>
        public void AddChildViewModel(IProjectExplorerItemViewModel projectExplorerItemViewModel)
        {
            if (_tempExplorerItemHolder == null)
            {
                _tempExplorerItemHolder = new List<ExplorerItemViewModelBase>();
            }

            // An item that does not derive from ExplorerItemViewModelBase is dropped and does not
            // count toward the batch.
            if (!(projectExplorerItemViewModel is ExplorerItemViewModelBase currentProjectExplorerItemViewModel))
            {
                return;
            }

            _tempExplorerItemHolder.Add(currentProjectExplorerItemViewModel);

            // The flush below empties and resets the buffer, so the count never goes past the
            // target.
            if (_tempExplorerItemHolder.Count != ProjectExplorerConstants.ProjectExplorerItemCount)
            {
                return;
            }

            // Each item is added, then loaded with LoadData, then given AfterLoad before the next
            // item is touched. An item's loading can therefore rely on earlier-ordered siblings
            // already being in the collection and loaded.
            _tempExplorerItemHolder.OrderBy(item => (item as IProjectExplorerItemViewModel)?.OrderId).ForEach(currentProjectExplorerItemViewModel =>
            {
                ExplorerItemViewModels.Add(currentProjectExplorerItemViewModel);
                currentProjectExplorerItemViewModel.LoadData();

                currentProjectExplorerItemViewModel.AfterLoad();
            });

            // Releasing the buffer lets the next AddChildViewModel call start a fresh batch.
            _tempExplorerItemHolder.Clear();
            _tempExplorerItemHolder = null;
        }

        /// <summary>
        /// Only a published child is removed. An item still waiting in the buffer stays there.
        /// </summary>
        public void RemoveChildViewModel(IProjectExplorerItemViewModel projectExplorerItemViewModel)
        {
            if (!(projectExplorerItemViewModel is ExplorerItemViewModelBase currentProjectExplorerItemViewModel))
            {
                return;
            }

            if (ExplorerItemViewModels.Contains(currentProjectExplorerItemViewModel))
            {
                ExplorerItemViewModels.Remove(currentProjectExplorerItemViewModel);
            }
        }

        /// <summary>
        /// Selection is cleared before the children are touched. Children that support it drop
        /// their data, and every pinned child is unpinned. IsInPinnedMode is then raised so
        /// bindings re-evaluate the pinned state.
        /// </summary>
        private void ClearData()
        {
            SelectedItems.Clear();
            SelectedExplorerItemViewModel = null;

            ExplorerItemViewModels?.ForEach(explorerItemViewModel =>
            {
                if (explorerItemViewModel is ISupportsClearDataOnProjectClose objToClear)
                {
                    objToClear.ClearData();
                }

                if (explorerItemViewModel.IsPinned)
                {
                    explorerItemViewModel.IsPinned = false;
                }
            });

            this.OnPropertyChanged("IsInPinnedMode");
        }

        #region Overrides of ExplorerItemViewModelManagerBase

        /// <summary>
        /// Each Can* query is false when nothing is selected, because a null result compared with
        /// true is false.
        /// </summary>
        public override bool CanDelete()
        {
            return SelectedExplorerItemViewModel?.CanDelete() == true;
        }

        public override bool CanCut()
        {
            return SelectedExplorerItemViewModel?.CanCut() == true;
        }

        /// <summary>
        /// With no selection, Delete and Paste complete at once without doing anything, and Copy
        /// yields a null backup.
        /// </summary>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return SelectedExplorerItemViewModel?.Delete(undoableAction, cancellationToken) ?? Task.CompletedTask;
        }

        public override bool CanCopy()
        {
            return SelectedExplorerItemViewModel?.CanCopy() == true;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return SelectedExplorerItemViewModel?.Copy(undoableAction, cancellationToken) ?? Task.FromResult<BackupData>(null);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return SelectedExplorerItemViewModel?.CanPaste(clipboardInfo) == true;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return SelectedExplorerItemViewModel?.Paste(clipboardInfo, cancellationToken) ?? Task.CompletedTask;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return SelectedExplorerItemViewModel?.BeforePaste(clipboardInfo) == true;
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return SelectedExplorerItemViewModel?.CreatePatchCommandAsync(patchParams) ?? Task.FromResult<UndoCommand>(null);
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            // With no selection, an empty array is returned rather than null, so callers can
            // enumerate the result directly.
            return SelectedExplorerItemViewModel?.GetPropertyObjectsAsync(objectInfo, cancellationToken) ?? Task.FromResult((IList<PropertyObject>)Array.Empty<PropertyObject>());
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return SelectedExplorerItemViewModel?.GetPropertyEditorProvider();
        }
        #endregion

        #endregion

        #region Implementation of IProjectExplorerViewModelManager

        /// <summary>
        /// The search text is cleared first. ClearData then resets the selection and the children
        /// while they are still in the collection, before the collection and the selection context
        /// are emptied.
        /// </summary>
        public void RemoveAllChild()
        {
            SearchText = string.Empty;
            ClearData();
            ExplorerItemViewModels.Clear();
            SelectionContext.Clear();
        }

        /// <summary>The dock hands each change on to its tools in this form.</summary>
        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            OnObjectModified(objectModifiedEventArgs);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The work is queued on the WPF dispatcher and not awaited. The method, and
        /// OnObjectModifiedAsync with it, returns before any child has processed the change.
        /// </summary>
        public void OnObjectModified(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                // The collection is checked again inside the queued work, because that work runs
                // later on the UI thread.
                if (ExplorerItemViewModels == null)
                {
                    return;
                }

                // All children that handle notifications are called concurrently.
                // ConfigureAwait(true) keeps the continuation on the UI thread, so Search runs
                // there.
                await Task.WhenAll(ExplorerItemViewModels.OfType<IRequiresObjectModifiedNotification>()
                    .Select(x => x.OnObjectModifiedAsync(objectModifiedEventArgs))).ConfigureAwait(true);

                // The search is redone only when there is search text and at least one changed
                // type appears in ExplorerObjectTypes.
                if (!string.IsNullOrEmpty(SearchText) && objectModifiedEventArgs.ObjectTypes.Any(x => ExplorerObjectTypes.Contains(x)))
                {
                    Search(SearchText);
                }
            });
        }

        /// <summary>
        /// With no selection, the result is false.
        /// </summary>
        public override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            return SelectedExplorerItemViewModel?.DoesObjectsExistAsync(objectType, ids) ?? Task.FromResult(false);
        }

        /// <summary>
        /// Reloads the property inspector's contents when the user activates this explorer.
        /// </summary>
        protected override void OnUserActivatedNotificationOverride()
        {
            LoadProperties();
        }

        #endregion

        #region Implementation of IScreenAssociated

        /// <summary>
        /// Guid.Empty when nothing is selected or the selected item is not screen-associated.
        /// </summary>
        public Guid ScreenUniqueId => (SelectedExplorerItemViewModel as IScreenAssociated)?.ScreenUniqueId ?? Guid.Empty;

        #endregion
    }
}
