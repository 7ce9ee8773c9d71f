/*
 * Hosts logging document views and forwards most work to whichever child view is selected. Delete,
 * copy, paste and patch requests go to the selected view model when it implements IEditable.
 * Initialization goes to it when it is an IDocumentViewModel. Object-modified notifications are
 * filtered by object type and then broadcast to every hosted view that takes them. DisplayName
 * follows the selected view, so it is raised again once that view is initialized. Property editing
 * uses the data-logging property editor provider.
 */
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Shared;
using Domain.Core.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.DataLogging.ViewModels.Editors
{
    internal sealed class LoggingContainerViewModel : ContainerViewModelBase, IDocumentViewModel, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Object types whose changes count as affecting this document; only IsViewImpactedByChange
        /// reads this list.
        /// </summary>
        private readonly ObjectType[] _typesSupportedInDocumentView = new[]
        {
            ObjectType.LoggingRecord,
            ObjectType.LoggingGroup
        };

        public LoggingContainerViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
        }

        public override string DisplayName => (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.DisplayName;       

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            var affectedObjectTypes = objectModifiedEventArgs.ObjectTypes;
            // A null type list counts as no impact. For an event carrying only LoggingSetting the
            // intersection is empty, so this returns false, while IsViewRefreshRequired still
            // returns true for the same event.
            return affectedObjectTypes != null && _typesSupportedInDocumentView.Intersect(affectedObjectTypes).Any();
        }

        private static bool IsViewRefreshRequired(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            var objectTypes = objectModifiedEventArgs.ObjectTypes;
            // Wider than the supported-types list, because the two settings types also trigger a
            // refresh of the hosted views.
            return objectTypes.Any(x => x == ObjectType.LogginSettingsModuleSetting ||
                                        x == ObjectType.LoggingSetting ||
                                        x == ObjectType.LoggingGroup ||
                                        x == ObjectType.LoggingRecord);
        }

        #region Cut,Copy & Paste

        /// <summary>
        /// With no selected view, or one that is not IEditable, deleting is reported as
        /// unavailable; the copy, paste and before-paste checks below fall back to false the same
        /// way.
        /// </summary>
        public override bool CanDelete()
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.CanDelete() ?? false;
        }

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo!.ViewModel as IEditable)?.Delete(undoableAction, cancellationToken);
        }       

        public override bool CanCopy()
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.CanCopy() ?? false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo!.ViewModel as IEditable)?.Copy(undoableAction, cancellationToken);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.CanPaste(clipboardInfo) ?? false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.BeforePaste(clipboardInfo) ?? false;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo!.ViewModel as IEditable)?.Paste(clipboardInfo, cancellationToken);
        }

        #endregion Cut, Copy & Paste
      
        protected override Task<UndoCommand?> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            // With no editable selection this completes with a null command instead of throwing.
            return editable != null ? editable.CreatePatchCommandAsync(patchParams) : Task.FromResult<UndoCommand?>(null);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<DataLoggingPropertyEditorProvider>();
        }      

        #region IRequiresUpdateNotification       

        /// <summary>
        /// Returns at once for changes outside the four listed logging types. Otherwise every
        /// hosted view that implements the interface is notified, not only the selected one.
        /// </summary>
        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (!IsViewRefreshRequired(objectModifiedEventArgs))
            {
                return Task.CompletedTask;
            }
            foreach (var x in ViewInfos)
            {
                if (x?.ViewModel is IRequiresObjectModifiedNotification requiresUpdateNotification)
                {
                    requiresUpdateNotification.OnObjectModifiedAsync(objectModifiedEventArgs);
                }
            }
            return Task.CompletedTask;
        }       

        #endregion IRequiresUpdateNotification       

        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            // Does nothing when no view is selected or the selected one is not a document view.
            if ((SelectedViewInfo?.ViewModel as IDocumentViewModel) is { } documentVm)
            {
                await documentVm.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired).ConfigureAwait(true);
                // ConfigureAwait(true) resumes on the captured context, so this change notice is
                // raised there after the child view has finished setting itself up.
                OnPropertyChanged(nameof(DisplayName));
            }
        }      
    }
}
