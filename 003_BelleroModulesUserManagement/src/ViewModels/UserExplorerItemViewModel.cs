/*
 * Presents the user-management area of a project explorer as a tree with a settings node and an
 * all-users node whose children are user groups, and keeps that tree in step with the store.
 * LoadData builds the nodes and their user counts from the user management service, and ClearData
 * drops them, so every handler that touches the group nodes needs LoadData to have run since the
 * last clear. Selection is turned into property objects for the inspector, and property edits
 * become undoable patch commands. User-settings edits are also mirrored onto the current target's
 * security settings. Object-modified notifications then add, refresh or remove group nodes, update
 * counts and move the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Domain.Core.UserManagement;

using static Domain.Core.Common.PatchExtensions;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class UserExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Kept so that a fresh user management service can be resolved on every call through
        /// GetUserManagementService.
        /// </summary>
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// Backing list for Children; the settings node and the all-users node are added to it in
        /// that order by LoadData.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IApplicationService _applicationService;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Set by LoadData and nulled by ClearData; it is the parent of every group node, and the
        /// navigation and change handlers read its Children.
        /// </summary>
        private AllUsersExplorerItem _allUsersExplorerItem;
        private UserSettingsExplorerItem _userSettingsExplorerItem;
        private readonly IPatchFactory _patchFactory;

        /// <summary>
        /// Fails fast: a null argument, or any required service that cannot be resolved, throws
        /// here, so the other methods can use these fields without null checks.
        /// </summary>
        public UserExplorerItemViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                throw Exceptions.ArgumentNull(nameof(uiServiceProvider));
            }

            _serviceClientFactory = serviceClientFactory ?? throw Exceptions.ArgumentNull(nameof(serviceClientFactory));

            _applicationService = uiServiceProvider.Resolve<IApplicationService>();
            if (_applicationService == null)
            {
                throw Exceptions.InvalidOperation("Application Service is not Initialized");
            }

            _targetService = serviceClientFactory.GetInstance<ITargetService>();
            if (_targetService == null)
            {
                throw Exceptions.InvalidOperation("TargetService is not Initialized");
            }

            _children = new ObservableCollection<ExplorerItemBase>();

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("Patch Factory is not Initialized");
            }
        }

        /// <summary>
        /// Only the first selected item is converted: settings yield the settings object, a group
        /// is fetched by its id, and any other item or an empty selection yields an empty list. The
        /// result therefore holds zero or one element.
        /// </summary>
        protected override async Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems == null)
            {
                throw Exceptions.ArgumentNull(nameof(selectedItems));
            }

            var userManagementService = GetUserManagementService();
            var explorerItem = selectedItems.FirstOrDefault();

            PropertyObject propertyObject;
            switch (explorerItem)
            {
                case UserSettingsExplorerItem:
                    // ConfigureAwait(true) resumes on the captured context, which the callers that
                    // touch bound collections need.
                    propertyObject = await userManagementService.GetUserSettingAsync().ConfigureAwait(true);
                    break;
                case UserGroupExplorerItem item:
                    propertyObject = await userManagementService.GetByIdAsync<UserGroup>(item.UniqueId).ConfigureAwait(true);
                    break;
                default:
                    propertyObject = null;
                    break;
            }

            var userManagements = propertyObject == null
                ? new List<PropertyObject>(0)
                : new List<PropertyObject>(1) { propertyObject };
            return userManagements;
        }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", "TXT_USERMANAGEMENT_UNIVERSE");

        public override string IconName => "Security";

        public override IList<ExplorerItemBase> Children => _children;

        /// <summary>
        /// Read from the application settings each time the property is accessed.
        /// </summary>
        public int OrderId => ConfigurationManager.AppSettings["SecurityUniverseOrder"].TryParseToInt32OrDefault();

        /// <summary>
        /// Null when the parent does not implement IProjectExplorerViewModelManager.
        /// </summary>
        public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        /// <summary>
        /// Projection row used by LoadData, which carries the group level on top of the base node
        /// data.
        /// </summary>
        private sealed class UserNodeInfo : NodeInfo
        {
            public int Level { get; set; }
        }

        /// <summary>
        /// A group query is true only when the store count of matching ids equals ids.Count, so
        /// duplicate ids fail: {A, A} with A stored counts 1, not 2. An empty id list is false
        /// without a query. UserSettings always reports true, and every other type reports false.
        /// </summary>
        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            if (objectType == ObjectType.UserGroup)
            {
                if (!ids.Any())
                {
                    return false;
                }

                var userGroupDbCount = await GetUserManagementService().GetCountAsync<UserGroup>
                    (x => ids.Contains(x.UniqueId)).ConfigureAwait(true);
                return userGroupDbCount == ids.Count;
            }

            return objectType == ObjectType.UserSettings;
        }

        /// <summary>
        /// Multi-selection is allowed only when both the candidate and the first already-selected
        /// item are user groups, so groups cannot be mixed with the settings or all-users nodes.
        /// </summary>
        public override bool CanMultiSelect(ExplorerItemBase explorerItem)
        {
            return base.CanMultiSelect(explorerItem) && explorerItem is UserGroupExplorerItem
                                                    && Parent.SelectedItems.FirstOrDefault() is UserGroupExplorerItem;
        }

        /// <summary>
        /// Starts from the base arguments and only adjusts display options: name cut/copy is always
        /// off, the description shows only for users, and the name is hidden for user settings.
        /// </summary>
        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            var result = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            result.PropertyDisplayOptions.CanCutCopyName = false;
            var selectedObject = result.SelectedObjects.FirstOrDefault();
            if (selectedObject == null)
            {
                return result;
            }

            switch (selectedObject.Type)
            {
                case ObjectType.User:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = true;
                    break;
                case ObjectType.UserGroup:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    break;
                case ObjectType.UserSettings:
                    result.PropertyDisplayOptions.ShowNameProperty = false;
                    result.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    break;
                default:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps each node kind to its explorer view key; only a group carries an object identifier,
        /// and unknown items give null.
        /// </summary>
        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            switch (explorerItem)
            {
                case UserGroupExplorerItem group:
                    return GetNavigateToViewInfo("UserGroupExplorer", ObjectType.UserGroup, group.UniqueId);
                case AllUsersExplorerItem:
                    return GetNavigateToViewInfo("AllUserExplorer");
                case UserSettingsExplorerItem:
                    return GetNavigateToViewInfo("UserSettingsExplorer");
                default:
                    return null;
            }
        }

        /// <summary>
        /// The identifier is added only when both type and id are supplied, so a call with just the
        /// view key navigates without a target object.
        /// </summary>
        private static NavigateToViewEventArgs GetNavigateToViewInfo(string viewKey, ObjectType? objectType = null, Guid? objectId = null)
        {
            var navigateToViewEventArgs = new NavigateToViewEventArgs(viewKey);
            if (objectType != null && objectId != null)
            {
                navigateToViewEventArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier(objectType.Value, null, objectId.Value));
            }
            return navigateToViewEventArgs;
        }

        /// <summary>
        /// Reverse of the navigation mapping: editor and explorer keys of the same kind resolve to
        /// the same node. The node fields are those built by LoadData, and an unknown key yields an
        /// empty list.
        /// </summary>
        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride([NotNull] NavigateToViewEventArgs arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            IList<ExplorerItemBase> matchingExplorerItems = new List<ExplorerItemBase>();
            switch (arg.ViewKey)
            {
                case "UserSettingsExplorer":
                    matchingExplorerItems.Add(_userSettingsExplorerItem);
                    break;

                case "AllUserExplorer":
                case "AllUserEditor":
                    matchingExplorerItems.Add(_allUsersExplorerItem);
                    break;

                case "UserGroupExplorer":
                case "UserGroupEditor":
                    matchingExplorerItems.AddRange(GetUserGroupExplorerItems(arg.ObjectsToNavigate));
                    break;
                default:
                    return Task.FromResult(matchingExplorerItems);
            }

            return Task.FromResult(matchingExplorerItems);
        }

        /// <summary>
        /// Collects group ids from the identifiers: a group contributes its own id, and a user
        /// contributes its first parent id, so a user identifier needs at least one parent id
        /// because First throws on an empty sequence. Other types are ignored, and only groups
        /// currently shown under the all-users node are returned.
        /// </summary>
        private IEnumerable<ExplorerItemBase> GetUserGroupExplorerItems(IList<NavigationObjectIdentifier> navigationObjectIdentifiers)
        {
            var groupIds = new List<Guid>();
            foreach (var navigationObjectIdentifier in navigationObjectIdentifiers)
            {
                switch (navigationObjectIdentifier.ObjectType)
                {
                    case ObjectType.UserGroup:
                        groupIds.Add(navigationObjectIdentifier.UniqueId);
                        break;
                    case ObjectType.User:
                        groupIds.Add(navigationObjectIdentifier.ParentIds.First());
                        break;
                }
            }
            return _allUsersExplorerItem.Children.OfType<UserGroupExplorerItem>()
                .Where(x => groupIds.Contains(x.UniqueId));
        }

        /// <summary>
        /// Order matters here: both top nodes are created and added before any counting, and group
        /// nodes are appended sorted by Order. Each group gets its own user-count query, so loading
        /// costs one query per group plus the fetches above.
        /// </summary>
        public override async Task LoadData()
        {
            var userManagementService = GetUserManagementService();
            var userSettings = await userManagementService.GetUserSettingAsync().ConfigureAwait(true);
            _userSettingsExplorerItem = new UserSettingsExplorerItem(userSettings.UniqueId, this, this);
            _allUsersExplorerItem = new AllUsersExplorerItem(this, this);

            _children.Add(_userSettingsExplorerItem);
            _children.Add(_allUsersExplorerItem);

            var userCount = await userManagementService.GetAllCountAsync<User>()
                .ConfigureAwait(true);
            _allUsersExplorerItem.UpdateUserCount(userCount);

            // No filter is passed, and each group is projected to a UserNodeInfo so only the
            // needed columns are carried.
            var userGroupNodes = await userManagementService
                .GetByFilterAsync<UserGroup, UserNodeInfo>(null,
                    group => new UserNodeInfo
                    {
                        Name = group.Name,
                        UniqueId = group.UniqueId,
                        Order = group.Order,
                        Level = group.Level
                    })
                .ToListAsync().ConfigureAwait(true);

            foreach (var item in userGroupNodes.OrderBy(x => x.Order))
            {
                var userCountInGroup = await userManagementService.GetCountAsync<User>(user => user.GroupId == item.UniqueId)
                    .ConfigureAwait(true);
                var userGroup = new UserGroupExplorerItem(item.UniqueId, item.Name, item.Level, this, this, item.Order, userCountInGroup);
                _allUsersExplorerItem.Children.Add(userGroup);
            }
        }

        /// <summary>
        /// Publishes the parent's composition key through a static member of
        /// UserManagementScreenController, so that state is shared rather than held per instance.
        /// </summary>
        public override Task AfterLoad()
        {
            UserManagementScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        /// <summary>
        /// After this call, the navigation and change handlers that read the node fields need
        /// LoadData to run again before they are used.
        /// </summary>
        public void ClearData()
        {
            _userSettingsExplorerItem = null;
            _allUsersExplorerItem = null;
            _children.Clear();
        }

        /// <summary>
        /// True as soon as any selected item is a user group; other selected kinds are not
        /// deletable here.
        /// </summary>
        public override bool CanDelete()
        {
            return Parent.SelectedItems.Any(item => item is UserGroupExplorerItem);
        }

        /// <summary>
        /// Every action except Command asks for confirmation first, and declining returns with
        /// nothing changed. The selected group ids are gathered into backup data and a single
        /// delete command, which is handed to the current context's undo stack.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (undoableAction != UndoableAction.Command)
            {
                var message = MessageDialogHelper.ShowDeleteConfirmationDialog(_applicationService.MessageDialogService);
                if (!message.CanExecute)
                {
                    return;
                }
            }

            var service = GetUserManagementService();
            var userGroupNodeItem = Parent.SelectedItems?.Where(item => item is UserGroupExplorerItem);
            if (userGroupNodeItem != null)
            {
                var userGroupExplorerItem = new List<Guid>();
                var userGroupCaption = string.Empty;

                foreach (UserGroupExplorerItem explorerItem in userGroupNodeItem.OfType<UserGroupExplorerItem>())
                {
                    userGroupExplorerItem.Add(explorerItem.UniqueId);
                    // Overwritten on each pass, so the caption passed to the command is the name
                    // of the last group iterated.
                    userGroupCaption = explorerItem.Name;
                }

                // Nothing is queued when the selection holds no group.
                if (userGroupExplorerItem.Any())
                {
                    var deleteData = new UserGroupBackupData(service, userGroupExplorerItem);
                    var command = new DeleteUserGroupCommand(service, userGroupCaption, deleteData, undoableAction);
                    await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Copy and paste are disabled throughout: the Can checks return false, and the operations
        /// return null or a completed task.
        /// </summary>
        public override bool CanCopy()
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // copy is not supported from outside
            return Task.FromResult<BackupData>(null);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
        }

        /// <summary>
        /// Only ApplyPatchParams produce a command; any other parameter type yields a null command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return patchParams is ApplyPatchParams abParams ? CreatePatchCommandCoreAsync(abParams) : Task.FromResult<UndoCommand>(null);
        }

        /// <summary>
        /// Only the first object of the params is patched. Group edits are validated first and give
        /// null when validation fails. Settings edits are mirrored to the target before the command
        /// is built, and any other object type throws NotSupported.
        /// </summary>
        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            var propertyObject = setValueParams.Objects[0];
            var propertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);

            var userManagementService = GetUserManagementService();

            switch (propertyObject)
            {
                case UserGroup _:
                    return await ValidationHelper.ValidateAsync<UserGroup>(ObjectType.UserGroup, propertyFullName, value, userManagementService).ConfigureAwait(true)
                        ? ExecuteUpdateCommand<UserGroup>(propertyObject, propertyFullName, value, "UserGroupExplorer")
                        : null;
                case UserSettings _:
                    // The target stores PasswordComplexity as a flag: the value becomes true only
                    // when it converts to the int 1, so 0, 2 or an unconvertible value becomes
                    // false. Other properties pass through unchanged.
                    var valueToUpdate = propertyFullName == nameof(UserSettings.PasswordComplexity)
                        ? (PrimitiveValueConverter.TryConvert<int>(value, out var intPasswordComplexity) && intPasswordComplexity == 1)
                        : value;
                    await UpdateTargetAsync(propertyFullName, valueToUpdate).ConfigureAwait(true);
                    // The settings command still receives the original value, not the flag sent to
                    // the target.
                    return ExecuteUpdateCommand<UserSettings>(propertyObject, propertyFullName, value, "UserSettingsExplorer");
                default:
                    throw Exceptions.NotSupported("Invalid PropertyObject propertyObject");
            }
        }

        /// <summary>
        /// Builds the path under SecuritySettings, for example
        /// "SecuritySettings.PasswordComplexity". The patch is applied only when the current target
        /// exposes that path as a single-value property; otherwise the update is skipped without
        /// error.
        /// </summary>
        private async Task UpdateTargetAsync(string propertyName, object value)
        {
            var targetPropertyName = $"{nameof(Target.SecuritySettings)}.{propertyName}";
            var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            if (target.GetProperty(targetPropertyName) is ISingleValueProperty)
            {
                var targetPatch = _patchFactory.CreatePatch<Target>(target.UniqueId);
                targetPatch.Replace(targetPropertyName, value);
                await _targetService.ApplyPatchAsync(targetPatch).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Builds, but does not run, an update command that carries one patch. The view key and the
        /// object name are passed along, and UndoableAction.Update is fixed.
        /// </summary>
        private UndoCommand ExecuteUpdateCommand<T>(PropertyObject propertyObject, string propertyFullName, object value, string viewKey) where T : class
        {
            var service = GetUserManagementService();
            var patchInfo = PatchInfo.Create(propertyObject, propertyFullName, value);
            return new UpdateUserManagementDataByPatchCommand<T>(service, new List<PatchInfo>() { patchInfo },
                _patchFactory, viewKey, propertyObject?.Name, propertyFullName, null, UndoableAction.Update);
        }

        /// <summary>
        /// Checks the argument synchronously so a null list throws at the call instead of inside
        /// the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull]
            IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Groups requests by type so each type needs one batched fetch. UserSettings always adds
        /// the single settings object, however many ids were requested, and types other than the
        /// three handled here are ignored.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo,
            CancellationToken cancellationToken)
        {
            var service = GetUserManagementService();
            var result = new List<PropertyObject>();
            var groupedObjects = objectInfo.GroupBy(o => o.Type);

            foreach (var group in groupedObjects)
            {
                var ids = group.Select(g => g.UniqueId).ToList();

                switch (group.Key)
                {
                    case ObjectType.UserSettings:
                        result.Add(await service.GetUserSettingAsync(cancellationToken).ConfigureAwait(true));
                        break;
                    case ObjectType.UserGroup:
                        await result.AddRangeAsync(service.GetByIdsAsync<UserGroup>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.User:
                        await result.AddRangeAsync(service.GetByIdsAsync<User>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return result;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<UserManagementPropertyEditorProvider>();
        }

        #region IRequiresObjectModifiedNotification

        /// <summary>
        /// Returns early unless a user, group or settings type is among the modified types. User
        /// changes refresh counts, and updated settings may raise a warning. Group changes are then
        /// handled in order: additions are inserted, undone deletions or updates refresh every
        /// group node, and deletions remove nodes and move the selection.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs?.ObjectTypes == null)
            {
                return;
            }

            if (!objectModifiedEventArgs.ObjectTypes.Any(objectType =>
                objectType == ObjectType.User || objectType == ObjectType.UserGroup || objectType == ObjectType.UserSettings))
            {
                return;
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(objectType => objectType == ObjectType.User))
            {
                await HandleUserAddedAsync().ConfigureAwait(true);
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(objectType => objectType == ObjectType.UserSettings))
            {
                if (objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Updated) is { } changeInfos)
                {
                    await HandleUserSettingsChangeAsync(changeInfos).ConfigureAwait(true);
                }
            }

            // Everything below this point concerns group nodes only.
            if (objectModifiedEventArgs.ObjectTypes.All(objectType => objectType != ObjectType.UserGroup))
            {
                return;
            }

            var changeCollectionInfo = objectModifiedEventArgs.ChangeInfo;
            if (changeCollectionInfo.GetChanges(ChangeType.Added) is { } addedChanges)
            {
                await HandleAddedUserGroupItemsAsync(addedChanges).ConfigureAwait(true);
            }

            var undoChanges = changeCollectionInfo.GetChanges(ChangeType.UndoDeletion);
            var updatedChanges = changeCollectionInfo.GetChanges(ChangeType.Updated);
            if (undoChanges != null || updatedChanges != null)
            {
                await UpdateUserGroupExplorer().ConfigureAwait(true);
            }

            if (changeCollectionInfo.GetChanges(ChangeType.Deleted) is { } deletedChanges)
            {
                await HandleDeletedUserGroupItemsAsync(deletedChanges).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Resolved anew on each call and keyed on the current project id, so the service follows
        /// project switches. Guid.Empty is used when no IAppEnvService is available.
        /// </summary>
        private IUserManagementService GetUserManagementService()
        {
            var appEnvService = _serviceClientFactory.GetInstance<IAppEnvService>();
            var storeInfo = new StoreInfo { StoreId = appEnvService?.CurrentProjectId ?? Guid.Empty };
            var serviceFactory = _serviceClientFactory.GetInstance<IServiceFactory>();
            return serviceFactory.GetService<IUserManagementService>(storeInfo);
        }

        /// <summary>
        /// The settings are re-read for each change, and only the first property of each change is
        /// checked. At most one dialog is raised per call, because the method returns right after
        /// queuing it.
        /// </summary>
        private async Task HandleUserSettingsChangeAsync(IReadOnlyCollection<ChangeInfo> changeInfos)
        {
            var service = GetUserManagementService();
            foreach (var changeInfo in changeInfos)
            {
                var propertyName = changeInfo.PropertyFullNames.FirstOrDefault();
                var userSettings = await service.GetUserSettingAsync().ConfigureAwait(true);
                if (userSettings == null || propertyName == null)
                {
                    continue;
                }

                var value = userSettings.GetValue(propertyName);
                if (!CanDisplayWarning(propertyName, value))
                {
                    continue;
                }

                if (_applicationService.MessageDialogService is {} messageService)
                {
                    var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_INFO_TITLE");
                    var caption = GetMessage(propertyName);

                    void InvokeAsync() => messageService.ShowMessageDialog(new MessageDialogInfo
                    {
                        Caption = caption,
                        Title = title,
                        Image = MessageDialogImage.Information,
                        DialogButtons = MessageDialogButtonGroup.Ok,
                        DefaultButton = MessageDialogResult.Ok
                    });

                    // BeginInvoke queues the dialog on the calling thread's dispatcher, so this
                    // handler returns without waiting for the dialog to close.
                    Dispatcher.CurrentDispatcher.BeginInvoke(InvokeAsync);
                    return;
                }
            }
        }

        /// <summary>
        /// Warns only when a protection is switched off: a PasswordComplexity of 0 or an
        /// EnableAutoLogout of false. The casts expect a boxed int and a boxed bool respectively,
        /// and any other property never warns.
        /// </summary>
        private static bool CanDisplayWarning(string propertyName, object value)
        {
            switch (propertyName)
            {
                case nameof(UserSettings.PasswordComplexity):
                    if ((int)value == 0)
                    {
                        return true;
                    }
                    break;
                case nameof(UserSettings.EnableAutoLogout):
                    if (!(bool)value)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Picks the localized text for the properties CanDisplayWarning can flag; any other name
        /// gives an empty message.
        /// </summary>
        private static string GetMessage(string propertyName)
        {
            string message;
            switch (propertyName)
            {
                case nameof(UserSettings.PasswordComplexity):
                    message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization",
                        "MSG_COMPLEX_PASSWORD_DISABLED");
                    break;
                case nameof(UserSettings.EnableAutoLogout):
                    message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization",
                        "MSG_DISABLE_AUTOLOGOUT");
                    break;
                default:
                    message = "";
                    break;
            }

            return message;
        }

        /// <summary>
        /// A user change can move users between groups, so every group count is refreshed before
        /// the total on the all-users node.
        /// </summary>
        private async Task HandleUserAddedAsync()
        {
            var service = GetUserManagementService();
            await UpdateUserGroupExplorer().ConfigureAwait(true);
            var userCount = await service.GetAllCountAsync<User>().ConfigureAwait(true);
            _allUsersExplorerItem.UpdateUserCount(userCount);
        }

        /// <summary>
        /// Re-reads each shown group's name, level and user count from the store. Groups no longer
        /// found are left unchanged, and removing them is left to the deletion path.
        /// </summary>
        private async Task UpdateUserGroupExplorer()
        {
            var service = GetUserManagementService();
            foreach (var item in _allUsersExplorerItem.Children.OfType<UserGroupExplorerItem>())
            {
                var userGroup = await service.GetByIdAsync<UserGroup>(item.UniqueId).ConfigureAwait(true);
                if (userGroup != null)
                {
                    var count = await service.GetCountAsync<User>(@_ =>
                        @_.GroupId == userGroup.UniqueId).ConfigureAwait(true);
                    item.UpdateModel(userGroup.Name, userGroup.Level, count);
                }
            }
        }

        /// <summary>
        /// The new groups are fetched, sorted by name and inserted at positions chosen by Order.
        /// The all-users total is re-read only when a new group already has users, and the last
        /// inserted node becomes the selection. With no ids, null is passed to the navigation call.
        /// </summary>
        private async Task HandleAddedUserGroupItemsAsync(IReadOnlyCollection<ChangeInfo> changeInfos)
        {
            var service = GetUserManagementService();
            var modifiedIds = GetIds(changeInfos);
            ExplorerItemBase selectItem = null;
            var userGroupItems = (await service.GetByIdsAsync<UserGroup>(modifiedIds).ToListAsync().ConfigureAwait(true))
                .OrderBy(g => g.Name).Select(userGroup => new UserGroupExplorerItem(userGroup.UniqueId, userGroup.Name,
                    userGroup.Level, this, _allUsersExplorerItem, userGroup.Order, 0));
            foreach (var userGroupExplorerItem in userGroupItems)
            {
                var userCount = await service
                    .GetCountAsync<User>(user => user.GroupId == userGroupExplorerItem.UniqueId).ConfigureAwait(true);

                if (userCount > 0)
                {
                    var n = await service.GetAllCountAsync<User>().ConfigureAwait(true);
                    _allUsersExplorerItem.UpdateUserCount(n);
                }

                // Nodes are created with a count of 0, so the real count is set here before
                // insertion.
                userGroupExplorerItem.UpdateCount(userCount);
                _allUsersExplorerItem.Children.Insert(
                    GetIndexToInsertFolder(_allUsersExplorerItem.Children, userGroupExplorerItem),
                    userGroupExplorerItem);
                selectItem = userGroupExplorerItem;
            }

            _allUsersExplorerItem.IsExpanded = true;
            Parent.NavigateToExplorerItemOnObjectModified(selectItem);
        }

        /// <summary>
        /// Returns the first index whose Order is greater than the new item's, which places it
        /// after equal orders. For orders [1, 3, 5] and a new order of 3, the loop stops at index
        /// 2; an empty list gives 0. Every child is cast to UserGroupExplorerItem, so the list must
        /// hold only group nodes.
        /// </summary>
        private static int GetIndexToInsertFolder(IReadOnlyList<ExplorerItemBase> children, UserGroupExplorerItem newItem)
        {
            var index = 0;
            for (; index < children.Count; index++)
            {
                var folderItem = (UserGroupExplorerItem)children[index];
                if (folderItem.Order > newItem.Order)
                {
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Iterates over a snapshot because nodes are removed during the loop. After each removal,
        /// the selection moves to the node now at that index, to the previous one when the last was
        /// removed, or to the all-users node when it is empty. For [A, B, C], deleting C selects B
        /// and deleting A selects B. With several deletions, the last one decides.
        /// </summary>
        private async Task HandleDeletedUserGroupItemsAsync(IReadOnlyCollection<ChangeInfo> changeInfos)
        {
            var service = GetUserManagementService();
            var modifiedIds = GetIds(changeInfos);
            ExplorerItemBase selectItem = null;
            foreach (var explorerItem in _allUsersExplorerItem.Children.ToList())
            {
                if (explorerItem is UserGroupExplorerItem userGroupExplorerItem
                    && modifiedIds.Contains(userGroupExplorerItem.UniqueId))
                {
                    var index = _allUsersExplorerItem.Children.IndexOf(explorerItem);
                    _allUsersExplorerItem.Children.Remove(explorerItem);
                    if (_allUsersExplorerItem.Children.Count == 0)
                    {
                        selectItem = _allUsersExplorerItem;
                    }
                    else if (index == _allUsersExplorerItem.Children.Count)
                    {
                        selectItem = _allUsersExplorerItem.Children[index - 1];
                    }
                    else
                    {
                        selectItem = _allUsersExplorerItem.Children[index];
                    }
                }

                // This sits inside the loop, so the total is re-read once for each child examined,
                // not once per deletion.
                var userCount = await service.GetAllCountAsync<User>().ConfigureAwait(true);
                _allUsersExplorerItem.UpdateUserCount(userCount);
            }

            Parent.NavigateToExplorerItemOnObjectModified(selectItem);
        }

        /// <summary>
        /// Returns one id per change in order, with duplicates kept.
        /// </summary>
        private static ICollection<Guid> GetIds(IReadOnlyCollection<ChangeInfo> changeInfos)
        {
            return changeInfos.Select(info => info.ObjectId).ToList();
        }

        #endregion
    }
}
