/*
 * Supplies the shared behaviour of a data-grid editor for users, which can be narrowed to one user
 * group chosen in an explorer tree. The constructor takes a property-object factory and a patch
 * factory from the service client factory. Every operation resolves the user management service
 * again for the current StoreInfo. Navigation enters through InitializeViewAsync, which attaches
 * the container and calls InitializeViewOverrideAsync; that method decides whether to reset the
 * selected group, rebuild the GroupId page filter and refresh the page source. Add, delete and
 * property edits are wrapped in undoable commands that carry the selected group id. Import and
 * export go through file and password dialogs to the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Controls;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Core.Password;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.UserManagement.Interfaces;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using Domain.Core.ValidationSystem;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Derived editors set the abstract flags, the view key and the item factory; the base class
    /// reads CanImport and CanExport in its command predicates and CanAddUser in CanAdd.
    /// </summary>
    public abstract class UserEditorViewModelBase : DataGridViewModelBaseWithStateSave<User, IUserManagementService>,
                                                    IUserManagementContext
    {
        /// <summary>
        /// Kept for later calls: besides the two factories read in the constructor,
        /// GetUserManagementService asks it for an IServiceFactory on every call.
        /// </summary>
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// False until InitializeViewOverrideAsync runs its full path, and set back to false when
        /// the view is closed; while it is false, IsRefreshRequiredOnInit returns true.
        /// </summary>
        private bool _isInitialized;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        /// <summary>
        /// The group chosen in the explorer, or null when all users are shown. It drives the
        /// GroupId page filter, the group id passed to add, delete and patch commands, and the
        /// GroupId given to new users.
        /// </summary>
        private NameIdPair _selectedUserGroup;
        /// <summary>
        /// Handed to every UpdateUserManagementDataByPatchCommand this class creates.
        /// </summary>
        private readonly IPatchFactory _patchFactory;

        protected abstract bool CanImport { get; }
        protected abstract bool CanExport { get; }
        protected abstract bool CanAddUser { get; }
        protected abstract bool CanDeleteUser { get; }
        /// <summary>
        /// Passed to the delete and patch commands; the add command is built without it.
        /// </summary>
        protected abstract string ViewKey { get; }

        protected abstract GridViewItem CreateUserItem(User user);

        protected UserEditorViewModelBase(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                // The guard clauses throw before any command is created, so no instance exists
                // without both factories.
                throw Exceptions.ArgumentNull(nameof(uiServiceProvider));
            }

            _serviceClientFactory = serviceClientFactory
                                    ?? throw Exceptions.ArgumentNull(nameof(serviceClientFactory));

            // Both factories are fetched once and kept. A null result throws InvalidOperation here
            // instead of failing later in CreateNewItemToAdd or in patch creation.
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>();

            if (_propertyObjectFactory == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectFactory is not Initialized", null);
            }

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();

            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("Patch Factory is not Initialized", null);
            }

            // The predicates read the abstract flags each time they are evaluated. ExportCommand
            // is re-queried explicitly in OnObjectModifiedInternalAsync after users are added.
            ImportCommand = new DelegateCommand(x => OnImport(), _ => CanImport);

            ExportCommand = new DelegateCommand(x => OnExport(), _ => CanExport);

            ColumnSelector = new ColumnSelectorDialogViewModel();
        }

        /// <summary>
        /// Within this class it is only ever set to true, when a change notification reports at
        /// least one added user.
        /// </summary>
        protected bool HasAnyUser { get; set; }

        /// <summary>
        /// The tab title comes from the user group editor title key in the user management resource
        /// set.
        /// </summary>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText
        ("Bellero.UserManagement.Localization", "TAB_USERGROUPEDITOR_TITLE");

        /// <summary>
        /// Customized view can override and return the value to show the user group.
        /// By default, user group is not shown.
        /// </summary>
        protected virtual bool CanShowUserGroups()
        {
            return false;
        }

        /// <summary>
        /// Exposes the virtual CanShowUserGroups as a property that can be bound.
        /// </summary>
        public bool CanShowUserGroup => CanShowUserGroups();

        public IUserContainerViewModel ContainerViewModel { get; set;  }

        public bool ShowPassword
        {
            // Falls back to false while no container is attached, which is the case before
            // InitializeViewAsync runs.
            get => ContainerViewModel?.ShowPassword ?? false;
            set
            {
                // The setter needs ContainerViewModel to be set. The flag lives in the container,
                // so every editor that shares that container sees the same value.
                ContainerViewModel.ShowPassword = value;

                OnPropertyChanged(nameof(ShowPassword));
                // The page is refreshed so the password cells redraw. The callback passed to the
                // refresh reselects the previously selected row by its id, so the selection
                // survives the reload.
                PageSource.RequestRefresh(() =>
                {
                    var id = SelectedObjectId;

                    if (id.HasValue)
                    {
                        SelectRowByUniqueId(id.Value);
                    }
                }, true);
            }
        }

        public ColumnSelectorDialogViewModel ColumnSelector { get; }

        public DelegateCommand ImportCommand { get; }

        public DelegateCommand ExportCommand { get; }

        protected override void OnDeactivate(bool close)
        {
            // On close, resetting _isInitialized forces a full refresh on the next navigation, and
            // passwords are hidden again in the container; ContainerViewModel must not be null
            // here.
            if (close)
            {
                _isInitialized = false;
                ContainerViewModel.ShowPassword = false;
            }

            base.OnDeactivate(close);
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Returns true only for non-null args whose ObjectTypes include User or UserGroup.
            // Null args give null, which fails the == true comparison and returns false.
            return objectModifiedEventArgs?.ObjectTypes.Any(x => x == ObjectType.User ||
                                                                 x == ObjectType.UserGroup)
                   == true;
        }

        public override bool CanDelete()
        {
            // Depends only on the grid having at least one selected range.
            return SelectedRanges != null &&
                   SelectedRanges.Count > 0;
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // The selected ranges are resolved to user ids first. An empty result ends the call
            // without a dialog or a command.
            var service = GetUserManagementService();

            if (service == null)
            {
                throw Exceptions.InvalidOperation("UserManagementService not initialized", null);
            }

            // The ranges are converted to their domain form and resolved together with the current
            // page request, so the ids match the rows as the page source currently presents them.
            var ids = await service.GetIdsByRangeAsync<User>(PageSource.GetPageRequest(),
                                                             ConvertToDomainObject(SelectedRanges), true,
                                                             cancellationToken).ConfigureAwait(true);
            
            if (!ids.Any())
            {
                return;
            }

            // The name stays empty for bulk deletes and is looked up only for a single id. For
            // example, deleting three users passes an empty name, while deleting one passes that
            // user's Name.
            string objectToDeleteName = string.Empty;
            // The same label resource set supplies either the cut or the delete label, depending
            // on the undoable action.
            string message            = LocalizationTextProvider.Default.GetLocalizedText(@"Bellero.Main.Localization",
                                                                       undoableAction == UndoableAction.Cut
                                                                           ? "BTN_CUT_LABEL"
                                                                           : "BTN_DELETE_LABEL");
            
            if (ids.Count == 1)
            {
                var id = ids[0];

                var objectToDelete = await service.GetNamesAndIdsAsync<User>(x => x.UniqueId == id,
                                                                  cancellationToken)
                                        .FirstOrDefaultAsync(cancellationToken)
                                        .ConfigureAwait(true);

                // If the single user can no longer be found by its id, the delete is abandoned
                // silently.
                if (objectToDelete == null)
                {
                    return;
                }

                objectToDeleteName = objectToDelete.Name;
            }

            // The two branches differ only in the group id argument: null when all users are
            // shown, the selected group's id otherwise.
            if (_selectedUserGroup == null)
            {
                // The backup data is built from the resolved ids, before the command runs.
                await UserManagementHelper.ExecuteUndoableCommand(new DeleteUserCommand(service, objectToDeleteName,
                                                                    null,
                                                                    new UserBackupData(service, ids),
                                                                    ViewKey, undoableAction), ApplicationService.MessageDialogService,
                    null, true, message).ConfigureAwait(true);
            }
            else
            {
                await UserManagementHelper.ExecuteUndoableCommand(new DeleteUserCommand(service, objectToDeleteName,
                                                                    _selectedUserGroup.UniqueId,
                                                                    new UserBackupData(service, ids),
                                                                    ViewKey, undoableAction), ApplicationService.MessageDialogService,
                    null, true, message).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Copy and paste are not supported. CanCopy, CanPaste and BeforePaste return false, and
        /// Copy and Paste return already completed tasks.
        /// </summary>
        public override bool CanCopy()
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction,
                                              CancellationToken cancellationToken = default)
        {
            return Task.FromResult((BackupData) null);
        }

        public override bool CanPaste(Core.CutCopyPaste.ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override bool BeforePaste(Core.CutCopyPaste.ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override Task
            Paste(Core.CutCopyPaste.ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.FromResult((Core.CutCopyPaste.ClipboardInfo) null);
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams produces a command; any other parameter type yields a null
            // command.
            return patchParams is ApplyPatchParams setValueParams ? CreatePatchCommandCoreAsync(setValueParams) : Task.FromResult((UndoCommand) null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in Objects is used, and its new value is looked up by that
            // object's UniqueId. Null is returned when it is not a User, when validation fails, or
            // when nothing changes.
            var po = setValueParams.Objects[0];
            var propertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(po.UniqueId);

            if (!(po is User user))
            {
                return null;
            }

            var service = GetUserManagementService();

            // The service is passed to ValidateAsync along with the object type, property name and
            // value; a false result means no command is created.
            if (!await ValidationHelper.ValidateAsync<User>(ObjectType.User, propertyFullName, value, service).ConfigureAwait(true))
            {
                return null;
            }

            // Null when no group is selected; it goes into the command unchanged.
            var id = _selectedUserGroup?.UniqueId;
            var patchInfo = PatchInfo.Create(user, propertyFullName, value);
            var patchPropertyInfo = patchInfo.PatchPropertyInfos.First();
            
            // Old and new values are compared by their string forms. "abc" against "abc", or null
            // against null, counts as no change and returns null. Null against an empty string
            // differs, because null?.ToString() stays null, so a command is built.
            if (patchPropertyInfo.OldValue?.ToString() == patchPropertyInfo.NewValue?.ToString())
            {
                return null;
            }

            if (propertyFullName == nameof(User.Password))
            {
                // A password edit also sets HasHashedPassword to false inside the same PatchInfo,
                // so both changes are applied and undone together. OnExport then validates this
                // user's plain Password, because it checks only users without a hashed password.
                var hashedPasswordPatch = PatchPropertyInfo.Create(user,
                                                                  nameof(User.HasHashedPassword), false);
                patchInfo.PatchPropertyInfos.Add(hashedPasswordPatch);
                
                return new UpdateUserManagementDataByPatchCommand<User>(service, new List<PatchInfo>()
                                                                                  {
                                                                                      patchInfo
                                                                                  }, _patchFactory, ViewKey, user.Name,
                                                                        propertyFullName, id, UndoableAction.Edit);
            }

            // A non-password edit carries a single property change. Apart from that missing extra
            // change, the command is built the same way as in the password branch.
            return new UpdateUserManagementDataByPatchCommand<User>(service, new List<PatchInfo>()
                                                                              {
                                                                                  patchInfo
                                                                              }, _patchFactory, ViewKey, user.Name,
                                                                    propertyFullName, id, UndoableAction.Edit);
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo,
                                                                                       CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                // The null check sits outside the async core method, so a null list throws at once
                // to the caller instead of faulting the returned task.
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo,
                                                                              CancellationToken cancellationToken)
        {
            var res     = new List<PropertyObject>();
            var service = GetUserManagementService();

            // Requested objects are grouped by type and fetched in one batch per type. Only User
            // entries are loaded; any other type is skipped, so the result can hold fewer objects
            // than were requested.
            foreach (var group in objectInfo.GroupBy(o => o.Type))
            {
                var ids = group.Select(g => g.UniqueId).ToList();

                switch (group.Key)
                {
                    case ObjectType.User:
                        // AddRangeAsync collects the items of the asynchronous sequence from
                        // GetByIdsAsync into res.
                        await res.AddRangeAsync(service
                            .GetByIdsAsync<User>(ids, null, cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return res;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<UserManagementPropertyEditorProvider>();
        }

        protected override IServiceBase GetService()
        {
            return GetUserManagementService();
        }

        protected IUserManagementService GetUserManagementService()
        {
            // The service is resolved again from StoreInfo on every call and never cached, so
            // callers always get the one for the current store. Several callers check the result
            // for null.
            return _serviceClientFactory.GetInstance<IServiceFactory>().GetService<IUserManagementService>(StoreInfo);
        }

        protected override User CreateNewItemToAdd()
        {
            // A User comes from the property-object factory. In group mode it is given the
            // selected GroupId and LastUpdate is set to local time; otherwise neither is set here.
            // Any result that is not a User throws.
            if (_propertyObjectFactory.CreatePropertyObject(ObjectType.User) is User user)
            {
                if (_selectedUserGroup != null)
                {
                    user.GroupId    = _selectedUserGroup.UniqueId;
                    user.LastUpdate = DateTime.Now;
                }

                return user;
            }
            else
            {
                throw Exceptions.InvalidOperation("User cannot be created", null);
            }
        }

        private void UpdateFilter()
        {
            // All additional filters are cleared first, so at most one GroupId filter remains.
            // With no selected group the list is left unfiltered.
            PageSource.ClearAdditionalFilters();
            
            if (_selectedUserGroup != null)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(nameof(User.GroupId),
                                                                  new List<Guid>() {_selectedUserGroup.UniqueId}));
            }
        }

        protected override void InitFilters()
        {
            // Unlike UpdateFilter, nothing is cleared here: the group filter is added on top of
            // whatever filters the base class sets up.
            base.InitFilters();
            
            if (_selectedUserGroup != null)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(nameof(User.GroupId),
                                                                  new List<Guid>() {_selectedUserGroup.UniqueId}));
            }
        }

        protected override bool CanAdd(object context)
        {
            // The context argument is ignored; only the derived flag decides.
            return CanAddUser;
        }

        protected override async void OnAdd(object context)
        {
            // The flow is: check the service, create the user, back up its id, then run the add
            // command with the localized add label.
            var service = GetUserManagementService();

            if (service == null)
            {
                throw Exceptions.InvalidOperation("UserManagementService not initialized", null);
            }

            var user = CreateNewItemToAdd();

            // The backup data holds only the new user's id.
            var backupData = new UserBackupData(service,
                                                new List<Guid>(1) {user.UniqueId});
            string message = LocalizationTextProvider.Default.GetLocalizedText(@"Bellero.Main.Localization",
                                                                               "BTN_ADD_LABEL");
            
            // Like Delete, the group id is null when no user group is selected.
            await UserManagementHelper.ExecuteUndoableCommand(new AddUserCommand(service,
                                                                  new List<User>(1) {user},
                                                                  _selectedUserGroup?.UniqueId,
                                                                  backupData, UndoableAction.Add), ApplicationService.MessageDialogService,
                "APPLICATION_LIMIT_USER", true, message).ConfigureAwait(true);
        }

        public Task InitializeViewAsync(IUserContainerViewModel containerViewModel, ExplorerItemBase selectedExplorerItem,
                                        NavigateToViewEventArgs arg,
                                        bool selectionRequired, bool isSameEditorSelectedAgain)
        {
            // The container is assigned before the change notification is raised, so bindings read
            // ShowPassword from the new container rather than the false fallback.
            ContainerViewModel = containerViewModel;
            OnPropertyChanged(nameof(ShowPassword));
            return InitializeViewOverrideAsync(selectedExplorerItem, arg, selectionRequired,
                                               isSameEditorSelectedAgain);
        }

        /// <summary>
        /// Returns true the first time, and again after the view was closed. After that the user
        /// group node decides: the same group picked again in the same editor skips the refresh.
        /// Any other node skips the refresh only when it is reached from the same editor while the
        /// list is unfiltered.
        /// </summary>
        private bool IsRefreshRequiredOnInit(ExplorerItemBase selectedExplorerItem, bool isSameEditorSelectedAgain)
        {
            if (!_isInitialized)
            {
                return true;
            }

            if (selectedExplorerItem is UserGroupExplorerItem userGroupExplorerItem)
            {
                var id = _selectedUserGroup?.UniqueId;

                // Example: with group G selected, picking G again in the same editor returns
                // false. Picking G from another editor, or picking a different group H, falls
                // through and returns true.
                if (id == userGroupExplorerItem.UniqueId && isSameEditorSelectedAgain)
                {
                    return false;
                }
            }
            else
            {
                // Example: moving from group G to a non-group node returns true because a group
                // was selected. An unfiltered view reached from another editor also returns true.
                return _selectedUserGroup != null || !isSameEditorSelectedAgain;
            }

            return true;
        }

        protected virtual Task InitializeViewOverrideAsync(ExplorerItemBase selectedExplorerItem,
                                                           NavigateToViewEventArgs arg,
                                                           bool selectionRequired, bool isSameEditorSelectedAgain)
        {
            // The group id from before this call is remembered, so the selection callback below
            // can tell whether the group changed.
            var previousSelectedUserGroupId = _selectedUserGroup?.UniqueId;

            // Navigation caused by an undo always takes the full path. Otherwise, when no refresh
            // is needed, only the first navigated object is selected, if there is one, and the
            // filter is left as it is.
            if (!arg.IsFromUndoCommand &&
                !IsRefreshRequiredOnInit(selectedExplorerItem, isSameEditorSelectedAgain))
            {
                var serial = arg.ObjectsToNavigate.FirstOrDefault()?.UniqueId;

                if (serial != null)
                {
                    return SelectRowByUniqueId(serial.Value);
                }

                return Task.CompletedTask;
            }

            // The full path marks the view as initialized and rebuilds the group from the explorer
            // item. Any node that is not a UserGroupExplorerItem leaves the group null, which
            // shows all users.
            _isInitialized = true;

            _selectedUserGroup = null;

            if (selectedExplorerItem is UserGroupExplorerItem userGroupExplorerItem)
            {
                _selectedUserGroup = new NameIdPair(userGroupExplorerItem.UniqueId, userGroupExplorerItem.Name);
            }

            UpdateFilter();
            
            // For undo navigation the filter is rebuilt but no refresh is requested here.
            if (!arg.IsFromUndoCommand)
            {
                PageSource.RequestRefresh(() =>
                {
                    if (!selectionRequired)
                    {
                        return;
                    }

                    // Only the first navigated object of type User is selected. If there is none,
                    // the current selection is kept when the group is unchanged and cleared when
                    // it changed; for example, going from group G to all users clears it.
                    var evMatch = arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.User);

                    if (evMatch == null)
                    {
                        if (previousSelectedUserGroupId == _selectedUserGroup?.UniqueId)
                        {
                            return;
                        }

                        ClearSelectedItems();
                        return;
                    }

                    // The column index is derived from the navigated property name, so the
                    // selection can also point at the cell of that property.
                    int columnIndex = BaseGrid.GetColumnIndex(evMatch.PropertyFullName);
                
                    SelectRowByUniqueId(evMatch.UniqueId, columnIndex, false, evMatch.PropertyFullName);

                }, true);
            }

            return Task.CompletedTask;
        }


        private async Task OnImport()
        {
            // Cancelling either the file dialog or the password dialog ends the import with
            // nothing changed.
            var service = GetUserManagementService();

            if (service == null)
            {
                throw Exceptions.InvalidOperation("UserManagementService not initialized", null);
            }

            var progressReporter = new ProgressReporter(ImportExportReportProgress);

            var openFileDialogOption = new OpenFileDialogOptions()
                                       {
                                           Title = LocalizationTextProvider.Default.GetLocalizedText(
                                                       "Bellero.UserManagement.Localization",
                                                       "IMPORT_ALL_USERS"),
                                           InitialFileName              = "Security.db",
                                           IsMultipleFileSelectionRequired = false,
                                           Filter = "Db Files(*.db)| *.db",
                                           InitialDirectory = DefaultFolderPath.GetInitialFolderPath()
                                       };
            var fpath = ApplicationService.DialogService
                                          .ShowOpenFileDialog(openFileDialogOption)?.FirstOrDefault();

            // A null or empty path means no file was chosen.
            if (string.IsNullOrEmpty(fpath))
            {
                return;
            }

            // A path that no longer exists on disk only raises a status notification.
            if (!File.Exists(fpath))
            {
                ApplicationService.StatusNotificationService.ShowNotification("FILE_IMPORT_FAILED");
                return;
            }

            // The chosen file's folder is stored as the starting folder for later file dialogs.
            DefaultFolderPath.SetInitialFolderPath(fpath, false);

            var passwordOptions = new PasswordDialogOptions(string.Empty)
                                  {
                                      DialogType = PasswordDialogType.Verify,
                                      DialogTitle = PasswordDialogHelper.GetDialogTitle(PasswordDialogType.Verify),
                                      ShowOkButton = true,
                                      ShowCancelButton = true,
                                      ResizeMode = ResizeMode.NoResize,
                                      IsValidateThroughOkButton = true,
                                      ShowHint = false,
                                  };

            // The Verify dialog collects the password that is passed with the file to ImportAsync;
            // only an explicit true DialogResult continues.
            var context = ApplicationService.DialogService.ShowPasswordDialog(passwordOptions);

            if (context.DialogResult != true)
            {
                return;
            }
            
            // The import runs with CancellationToken.None, so it cannot be cancelled from here;
            // progress goes to ImportExportReportProgress.
            var importResult = await service.ImportAsync(new UserImportParams(fpath,
                                                                   context.Password,
                                                                   StoreInfo, progressReporter), CancellationToken.None)
                                            .ConfigureAwait(true);

            // The page is refreshed whatever status the import returns.
            PageSource.RequestRefresh(null, true);

            string message = string.Empty;

            // The integer status is cast to UserImportResultStatus. Successful shows the
            // complexity message, and the three failure statuses share the invalid-file warning.
            // Any other status leaves the message empty, so no dialog appears.
            switch ((UserImportResultStatus) importResult.Status)
            {
                case UserImportResultStatus.Successful:
                    message = LocalizationTextProvider.Default.GetLocalizedText
                                    ("Bellero.UserManagement.Localization", "IMPORT_USERS_COMPLEXITY");
                    break;
                case UserImportResultStatus.AuthenticationFailed:
                case UserImportResultStatus.EncryptedFileCorrupted:
                case UserImportResultStatus.InvalidFile:
                    message = LocalizationTextProvider.Default.GetLocalizedText
                        ("Bellero.UserManagement.Localization", "TXT_INVALIDIMPORTFILE_WARNING");
                    break;
            }

            if (!string.IsNullOrEmpty(message))
            {
                ApplicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo() {
                                                                              Message = message,
                                                                              DialogButtons =
                                                                                  MessageDialogButtonGroup.OK,
                                                                              Image = MessageDialogImage.Warning,
                                                                              Title = LocalizationTextProvider.Default
                                                                                  .GetLocalizedText(@"Bellero.Main.Localization",
                                                                                                    "MSG_ERROR")
                                                                          }, new MessageDialogOptions(), null);
            }
        }

        private async Task OnExport()
        {
            // The flow is: read the password setting, block the export if a stored plain password
            // is invalid, choose a target file, check its length, ask for a new password, then
            // export.
            var service = GetUserManagementService();

            if (service == null)
            {
                throw Exceptions.InvalidOperation("UserManagementService not initialized", null);
            }

            var progressReporter = new ProgressReporter(ImportExportReportProgress);

            var userSetting       = await service.GetUserSettingAsync().ConfigureAwait(true);
            // The stored complexity is an integer and is compared with the Complex enum value; any
            // other value validates with the non-complex rule.
            var isComplexPassword = userSetting.PasswordComplexity == (int) PasswordComplexity.Complex;

            // The leading ! negates the whole chain: the value is true when some user without a
            // hashed password fails IsValidPassword, and that blocks the export.
            var isAnyInvalidUser = !(await service.GetByFilterAsync<User>().ToListAsync().ConfigureAwait(true))
                              .Select(user => new
                                              {
                                                  user, hasHashedPassword = user.HasHashedPassword
                                              })
                              .Where(g => !g.hasHashedPassword)
                              .Select(g => g.user)
                              .All(user => Bellero.Infrastructure.Helpers.ValidationHelper
                                              .IsValidPassword(user.Password ?? string.Empty, isComplexPassword));

            // Users with a hashed password are skipped, and a null password is checked as an empty
            // string. For example, one hashed user plus one user whose plain password fails the
            // rule shows this dialog and ends the export.
            if (isAnyInvalidUser)
            {
                ApplicationService.MessageDialogService.ShowMessageDialog(
                    new MessageDialogInfo
                    {
                        Message =
                            LocalizationTextProvider.Default.GetLocalizedText(
                                "Bellero.UserManagement.Localization",
                                "EXPORT_ERROR_MSG"),
                        DialogButtons =
                            MessageDialogButtonGroup.OK,
                        Image = MessageDialogImage.Warning,
                        Title = LocalizationTextProvider.Default
                                                        .GetLocalizedText(@"Bellero.Main.Localization",
                                                                          "MSG_ERROR")
                    }, new MessageDialogOptions(), null);
                return;
            }

            var saveFileDialogOptions = new FileDialogOptions()
                                        {
                                            Title = LocalizationTextProvider.Default.GetLocalizedText(
                                                        "Bellero.UserManagement.Localization",
                                                        "EXPORT_USERS_TO"),
                                            InitialDirectory     = DefaultFolderPath.GetInitialFolderPath(),
                                            DefaultExtension     = ".db",
                                            Filter               = "Db Files(*.db)| *.db",
                                            InitialFileName      = "Security.db"
                                        };
            var fpath = ApplicationService.DialogService.ShowSaveFileDialog(saveFileDialogOptions);

            if (string.IsNullOrEmpty(fpath))
            {
                return;
            }

            // Paths of 260 characters or more, the classic Windows MAX_PATH limit, are rejected
            // with a notification before any password is asked for.
            if (fpath.Length >= 260)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_INVALID_PATH");
                return;
            }

            DefaultFolderPath.SetInitialFolderPath(fpath, false);

            // The Create dialog gets the store's PasswordComplexity and has its complexity combo
            // box disabled. The password entered there becomes the export file's password.
            var passwordOptions = new PasswordDialogOptions(string.Empty)
                                  {
                                      DialogType = PasswordDialogType.Create,
                                      DialogTitle = LocalizationTextProvider.Default.GetLocalizedText(
                                          "Bellero.UserManagement.Localization",
                                          "TITLE_CREATE_PASSWORD"),
                                      ShowOkButton                  = true,
                                      ShowCancelButton              = true,
                                      ResizeMode                    = ResizeMode.NoResize,
                                      IsValidateThroughOkButton     = true,
                                      IsComboBoxComplexPasswordEnabled = false,
                                      ShowHint                      = false,
                                      PasswordComplexity            = userSetting.PasswordComplexity
                                  };

            var context = ApplicationService.DialogService.ShowPasswordDialog(passwordOptions);

            if (context.DialogResult != true)
            {
                return;
            }
            
            var exportParams = new UserExportParams(fpath)
                               {
                                   Password = context.Password
                               };

            var res = await service.ExportAsync(exportParams,progressReporter);

            // Only an error result produces feedback: a notification keyed by the result's
            // InformationKey. A successful export shows nothing here.
            if (res.HasError)
            {
                ApplicationService.StatusNotificationService.ShowNotification(res.InformationKey);
            }
        }

        private void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            // The progress message is treated as a key into the variable resource set, and the raw
            // message is used when the lookup returns null.
            string progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization",
                                                                                       progressEventArgs.Message)
                                     ?? progressEventArgs.Message;

            ApplicationService.ProgressService.ToggleProgressState(progressEventArgs.IsIndeterminate);

            // Indeterminate progress updates only the text; determinate progress also passes the
            // numeric value.
            if(progressEventArgs.IsIndeterminate)
            {
                ApplicationService.ProgressService.UpdateProgressMessage(progressMessage);
            }
            else
            {
                ApplicationService.ProgressService.UpdateProgress(progressEventArgs.Value, progressMessage);
            }
           
        }

        /// <summary>
        /// A change to GroupId needs a reload, because the user may no longer match the GroupId
        /// filter of the current view.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh => new[]
                                                                   {
                                                                       nameof(User.GroupId)
                                                                   };

        /// <summary>
        /// Unrelated notifications are ignored. Added users set HasAnyUser and re-query
        /// ExportCommand. A reload follows when any UserGroup was updated or when this view is not
        /// focused.
        /// </summary>
        private Task OnObjectModifiedInternalAsync(ObjectModifiedEventArgs args)
        {
            if (!IsViewImpactedByChange(args))
            {
                return Task.CompletedTask;
            }

            if (GetChangeIds(args, ChangeType.Add, ObjectType.User).Any())
            {
                HasAnyUser = true;
                ExportCommand?.InvalidateCanExecute();
            }

            // This holds every update change; the UserGroup type is filtered only in the condition
            // below.
            var userGroupChanges = args.ChangeInfo.GetChanges(ChangeType.Update);

            if (userGroupChanges?.Any(item => item.ObjectType == ObjectType.UserGroup) == true ||
                !IsFocusedView)
            {
                PageSource.RequestRefresh(null, true);
            }

            return Task.CompletedTask;
        }

        protected override HashSet<string> GetModifiedPropertyNames(ChangeInfoCollection changes)
        {
            var res = base.GetModifiedPropertyNames(changes);

            // When GroupId is reported as modified, GroupName is added too, so the group name
            // column counts as changed. A null set from the base is returned unchanged.
            if (res != null && res.Contains(nameof(User.GroupId)))
            {
                res.Add(nameof(User.GroupName));
            }

            return res;
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Public entry point for change notifications; all logic lives in
            // OnObjectModifiedInternalAsync.
            return OnObjectModifiedInternalAsync(objectModifiedEventArgs);
        }

        /// <summary>
        ///     Prepares properties of the selected object. The name of the object cannot be cut or copied.
        /// </summary>
        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            var innerTaskResult =
                await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);
            // The base result is changed in place before it is returned; it must not be null here.
            innerTaskResult.PropertyDisplayOptions.CanCutCopyName = false;
            return innerTaskResult;
        }

        private static IEnumerable<Guid> GetChangeIds(ObjectModifiedEventArgs args, ChangeType changeType, ObjectType objectType)
        {
            // Collects the ids of changes that match both the change type and the object type into
            // a list. It returns an empty list when GetChanges yields null, so callers can call
            // Any without a null check.
            return args.ChangeInfo.GetChanges(changeType)
                       ?.Where(x => x.ObjectType == objectType)
                       .Select(x => x.ObjectId).ToList()
                   ?? new List<Guid>(0);
        }
    }
}
