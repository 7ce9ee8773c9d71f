/*
 * Container view model that hands deletion, clipboard, patch and property-editor requests to the
 * currently selected view model when it implements the matching interface. Object-modified
 * notifications are passed on only for validation profile, export profile and external editor
 * changes. InitializeViewAsync initializes a selected UserEditorViewModelBase with this container
 * and then refreshes DisplayName, which comes from the selected view's context.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.UserManagement.Interfaces;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class UserManagementContainerViewModel : ContainerViewModelBase, IRequiresObjectModifiedNotification, IUserContainerViewModel
    {
        private bool _showPassword;

        public UserManagementContainerViewModel(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        { }

        public override string DisplayName => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.DisplayName;
        public bool ShowPassword
        {
            get => _showPassword;
            set => SetProperty(ref _showPassword, value);
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Changes to other object types stop here; if the selected view model takes no
            // notifications, the null result becomes a completed task, so callers always get an
            // awaitable.
            if (!IsViewImpactedByChange(objectModifiedEventArgs))
                return Task.CompletedTask;
            return (SelectedViewInfo?.ViewModel as IRequiresObjectModifiedNotification)?.OnObjectModifiedAsync(objectModifiedEventArgs) ?? Task.CompletedTask;
        }       

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null argument counts as not impacted instead of throwing.
            if (objectModifiedEventArgs == null)
                return false;
            return objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.ValidationProfile
                                                            || x == ObjectType.ExportProfile
                                                            || x == ObjectType.ExternalEditor);
        }
        #region CutCopyPaste & Undo/Redo

        /// <summary>
        /// Comparing with true turns the null result, when nothing is selected or the view lacks
        /// the context interface, into false.
        /// </summary>
        public override bool CanDelete() => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.CanDelete() == true;

        /// <summary>
        /// No fallback is applied here, so the result is null when the selected view model is not a
        /// user-management context.
        /// </summary>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
            => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.Delete(undoableAction, cancellationToken);

        public override bool CanCopy() => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.CanCopy() == true;

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
         => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.Copy(undoableAction, cancellationToken);

        public override bool CanPaste(ClipboardInfo clipboardInfo) => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.CanPaste(clipboardInfo) == true;

        public override bool BeforePaste(ClipboardInfo clipboardInfo) => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.BeforePaste(clipboardInfo) == true;

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
            => (SelectedViewInfo?.ViewModel as IUserManagementContext)?.Paste(clipboardInfo, cancellationToken);
        #endregion

        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired, bool isSameEditorSelectedAgain)
        {
            // Only editors deriving from UserEditorViewModelBase are initialized; any other
            // selection is left as it is.
            if (!(SelectedViewInfo?.ViewModel is UserEditorViewModelBase vm))
                return;
            // ConfigureAwait(true) resumes on the captured context, so the DisplayName
            // notification that follows is raised there, after initialization.
            await vm.InitializeViewAsync(this, selectedExplorerItem, arg, selectionRequired, isSameEditorSelectedAgain).ConfigureAwait(true);
            OnPropertyChanged(nameof(DisplayName));
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            if (SelectedViewInfo?.ViewModel is IEditable vmEditable)
                return vmEditable.CreatePatchCommandAsync(patchParams);
            // A null command is returned when the selected view model is not editable.
            return Task.FromResult<UndoCommand>(null);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            // Uses the default UserManagementPropertyEditorProvider when no editable view model is
            // selected or it gives null.
            return (SelectedViewInfo?.ViewModel as IEditable)?.GetPropertyEditorProvider() ?? PropertyEditorProvider.Default<UserManagementPropertyEditorProvider>();
        }
    }
}
