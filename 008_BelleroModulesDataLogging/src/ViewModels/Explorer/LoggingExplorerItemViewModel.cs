/*
 * Presents a project's data-logging objects as an explorer subtree and keeps that subtree in step
 * with the logging service. LoadData builds the tree: one AllLoggingExplorerItem sits in
 * _children, and a LoggingGroupExplorerItem for each stored group is placed beneath it in Order
 * sequence. Delete, paste, mediator-driven add and property edits do not change the tree directly.
 * They build undo commands and push them onto the application undo stack. Tree changes arrive
 * later through OnObjectModifiedAsync, which inserts or removes group nodes, renames them and
 * refreshes record counts. Most members index _children[0], so LoadData must run before them, and
 * ClearData empties the tree again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.TabManagement;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Bellero.Modules.DataLogging.Interface;
using Bellero.Modules.DataLogging.UndoCommands;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;

namespace Bellero.Modules.DataLogging.ViewModels.Explorer
{
    /// <summary>
    /// Explorer node for the data-logging area; it registers itself with the logging mediator in
    /// LoadData and unregisters in ClearData, so mediator messages reach it only while a project is
    /// loaded.
    /// </summary>
    public class LoggingExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, ILoggingMediatorComponent, IRequiresObjectModifiedNotification
    {
        #region Fields

        /// <summary>
        /// Top-level nodes of this area. LoadData puts the all-logging node here as element 0, and
        /// group nodes live in that node's Children rather than in this collection.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children = new ObservableCollection<ExplorerItemBase>();
        private readonly IMessageDialogService _messageDialogService;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly ILoggingService _loggingService;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IPatchFactory _patchFactory;
        /// <summary>
        /// Group id waiting to be selected once its node exists; SelectLoggingGroupNode sets it
        /// when the node is not yet in the tree, and AddLoggingGroupsInExplorer clears it after
        /// selecting the matching new node.
        /// </summary>
        private Guid? _loggingGroupIdToSelect;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Each dependency is resolved and checked in turn, and a missing one throws at once, so a
        /// constructed instance never holds a null service.
        /// </summary>
        public LoggingExplorerItemViewModel(IUIServiceProvider uiServiceProvider, [NotNull]IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            _loggingService = serviceClientFactory.GetInstance<ILoggingService>();
            if (_loggingService == null)
            {
                throw Exceptions.InvalidOperation("Logging Service is not initialized.");
            }

            _messageDialogService = uiServiceProvider.Resolve<IApplicationService>().MessageDialogService;
            if (_messageDialogService == null)
            {
                throw Exceptions.ArgumentNull("_messageDialogService");
            }

            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>();
            if (_propertyObjectFactory == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.");
            }

            _propertyObjectSerializer = serviceClientFactory.GetInstance<IPropertyObjectSerializer>();
            if (_propertyObjectSerializer == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectSerializer is not initialized.");
            }

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            }
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", "TXT_DATALOGGING_UNIVERSE");
            }
        }

        public override string IconName
        {
            get
            {
                return "Loggings";
            }
        }

        public override IList<ExplorerItemBase> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Read from application settings on every access through GetOrderId; nothing is cached.
        /// </summary>
        public int OrderId
        {
            get
            {
                return GetOrderId();
            }
        }

        /// <summary>
        /// Borrowed from the parent when it is an IProjectExplorerViewModelManager; any other
        /// parent, or none, yields null.
        /// </summary>
        public override StoreInfo StoreInfo
        {
            get
            {
                var projectExplorerViewModelManager = Parent as IProjectExplorerViewModelManager;
                return projectExplorerViewModelManager != null ? projectExplorerViewModelManager.StoreInfo : null;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// For groups, existence means the count of stored groups whose id is in ids equals
        /// ids.Count. For example, ids {a, b} with only a stored gives 1, not 2, so the result is
        /// false, and a repeated id also makes the counts differ. An empty list returns false
        /// before querying, while AllLoggingGroups is treated as always existing.
        /// </summary>
        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            switch (objectType)
            {
                case ObjectType.LoggingGroup:
                    if (!ids.Any())
                    {
                        return false;
                    }

                    return await _loggingService.GetCountAsync<LoggingGroup>(x => ids.Contains(x.UniqueId), CancellationToken.None).ConfigureAwait(true) == ids.Count;
                case ObjectType.AllLoggingGroups:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Group nodes map to the "LoggingGroupExplorer" view carrying their id, and the
        /// all-logging node maps to "AllLoggingExplorer" with no object. Any other node gives null.
        /// </summary>
        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            switch (explorerItem)
            {
                case LoggingGroupExplorerItem loggingGroupExplorerItem:
                    return GetNavigateToViewInfo("LoggingGroupExplorer", ObjectType.LoggingGroup, loggingGroupExplorerItem.ObjectId);
                case AllLoggingExplorerItem _:
                    return GetNavigateToViewInfo("AllLoggingExplorer");
                default:
                    return null;
            }
        }

        /// <summary>
        /// An object identifier is added only when both type and id are supplied, so a call with
        /// just a view key adds none.
        /// </summary>
        private static NavigateToViewEventArgs GetNavigateToViewInfo(string viewKey, ObjectType? objectType = null, Guid? objectId = default)
        {
            var navigateToViewEventArgs = new NavigateToViewEventArgs(viewKey);
            if (objectType != null && objectId != null)
            {
                navigateToViewEventArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier(objectType.Value, uniqueId: objectId.Value));
            }

            return navigateToViewEventArgs;
        }

        /// <summary>
        /// Reverse of CreateNavigationEventArgsOverride: editor and explorer keys of both kinds
        /// resolve to tree nodes, and unknown keys give an empty list. The all-logging keys call
        /// First on _children, which throws if LoadData has not run or ClearData has emptied it.
        /// </summary>
        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride([NotNull]NavigateToViewEventArgs arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            IList<ExplorerItemBase> matchingItems = new List<ExplorerItemBase>();
            switch (arg.ViewKey)
            {
                case "AllLoggingEditor":
                case "AllLoggingExplorer":
                    matchingItems.Add(_children.First());
                    break;
                case "LoggingGroupEditor":
                case "LoggingGroupExplorer":
                    matchingItems.AddRange(GetLoggingGroupExplorerItems(arg.ObjectsToNavigate));
                    break;
                default:
                    return Task.FromResult(matchingItems);
            }

            return Task.FromResult(matchingItems);
        }

        /// <summary>
        /// A group identifier contributes its own id, and a record identifier contributes its first
        /// parent id, which is taken as its group. Other types are ignored, and the ids are then
        /// matched against every group node found by flattening the tree.
        /// </summary>
        private IEnumerable<ExplorerItemBase> GetLoggingGroupExplorerItems(IList<NavigationObjectIdentifier> navigationObjectIdentifiers)
        {
            var groupIds = new List<Guid>();
            foreach (var item in navigationObjectIdentifiers)
            {
                if (item.ObjectType == ObjectType.LoggingGroup)
                {
                    groupIds.Add(item.UniqueId);
                }
                else if (item.ObjectType == ObjectType.LoggingRecord)
                {
                    // First throws if a record identifier carries no parent ids, so record
                    // identifiers must list their group first.
                    groupIds.Add(item.ParentIds.First());
                }
            }

            return FlattenChildrenOfType<LoggingGroupExplorerItem>(_children).Where(x => groupIds.Contains(x.ObjectId));
        }

        /// <summary>
        /// Description is always hidden, and Name is shown only when the first selected object is a
        /// LoggingGroup, so the all-logging object shows neither.
        /// </summary>
        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            var selectedObjectArgs = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
            selectedObjectArgs.PropertyDisplayOptions.ShowNameProperty = selectedObjectArgs.SelectedObjects.FirstOrDefault() is LoggingGroup;
            return selectedObjectArgs;
        }

        /// <summary>
        /// The null check sits outside the async core, so a null argument throws at the call
        /// instead of inside the returned task.
        /// </summary>
        protected override Task<IList<Domain.Core.PropertySystem.PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems == null)
            {
                throw new ArgumentNullException(nameof(selectedItems));
            }

            return ConvertToPropertyObjectsCore(selectedItems);
        }

        /// <summary>
        /// Only the first selected item is converted, so the list holds at most one object. An
        /// empty selection or an unrecognised node type gives an empty list.
        /// </summary>
        private async Task<IList<Domain.Core.PropertySystem.PropertyObject>> ConvertToPropertyObjectsCore(IList<ExplorerItemBase> selectedItems)
        {
            var selectedItem = selectedItems.FirstOrDefault();
            IList<Domain.Core.PropertySystem.PropertyObject> propertyObjects = new List<Domain.Core.PropertySystem.PropertyObject>(selectedItems.Count);
            var propertyObject = selectedItem is AllLoggingExplorerItem
                                     ? (Domain.Core.PropertySystem.PropertyObject)await _loggingService.GetAllLoggingAsync(CancellationToken.None).ConfigureAwait(true)
                                     : selectedItem is LoggingGroupExplorerItem loggingGroupExplorerItem
                                         ? await _loggingService.GetByIdAsync<LoggingGroup>(loggingGroupExplorerItem.ObjectId, null, CancellationToken.None).ConfigureAwait(true)
                                         : null;
            if (propertyObject != null)
            {
                propertyObjects.Add(propertyObject);
            }

            return propertyObjects;
        }

        /// <summary>
        /// Registers with the mediator first so "AddLoggingGroup" messages reach
        /// MessageFromMediator. It then fetches only name, id and order for every group (the null
        /// filter selects all), sorts them by Order and attaches them under the all-logging node.
        /// </summary>
        public override async Task LoadData()
        {
            LoggingConcreteMediator.RegisterComponent(this);
            var allLoggingGroupItem = new AllLoggingExplorerItem(this, this);
            _children.Add(allLoggingGroupItem);

            var res = (await _loggingService.GetByFilterAsync<LoggingGroup, NodeInfo>(null, g => new NodeInfo { Name = g.Name, UniqueId = g.UniqueId, Order = g.Order }, CancellationToken.None).ToListAsync().ConfigureAwait(true))
                .OrderBy(g => g.Order).Select(g => new LoggingGroupExplorerItem(g.UniqueId, g.Name, this, allLoggingGroupItem, g.Order));
            allLoggingGroupItem.Children.AddRange(res);

            // Counts are computed after the group nodes are attached, because
            // UpdateCountInLoggingGroup reads them from _children[0].Children.
            await UpdateCountInLoggingGroup().ConfigureAwait(true);
            await UpdateTotalRecordCount().ConfigureAwait(true);
        }

        public override Task AfterLoad()
        {
            // Copies the parent's composition key into a static property on
            // DataLoggingScreenController; Parent must be set by this point.
            DataLoggingScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        #region Delete

        /// <summary>
        /// True when at least one selected node is a group, so a selection holding only the
        /// all-logging node cannot be deleted.
        /// </summary>
        public override bool CanDelete()
        {
            return Parent.SelectedItems.Any(item => item is LoggingGroupExplorerItem);
        }

        /// <summary>
        /// CanExecute is true only for a Yes answer; No or any other dialog result cancels.
        /// </summary>
        private OperationContext ShowMessageDialog()
        {
            var confirmResult = _messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_DELETE_LABEL"),
                Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_CONFIRMATION_LABEL"),
                Image = MessageDialogImage.Question,
                DialogButtons = MessageDialogButtonGroup.YesNo,
                DefaultButton = MessageDialogResult.Yes
            });
            return new OperationContext()
            {
                CanExecute = confirmResult == MessageDialogResult.Yes
            };
        }

        /// <summary>
        /// A ForceFulReload action skips the confirmation dialog; any other action asks first and
        /// stops on anything but Yes.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (undoableAction != UndoableAction.ForceFulReload)
            {
                if (!ShowMessageDialog().CanExecute)
                {
                    return;
                }
            }

            var loggingGroupIds = new Collection<Guid>();
            var loggingGroupName = string.Empty;
            foreach (var selectedItem in Parent.SelectedItems)
            {
                if (selectedItem is LoggingGroupExplorerItem loggingGroupExplorerItem)
                {
                    loggingGroupIds.Add(loggingGroupExplorerItem.ObjectId);
                    // The last group seen wins, but the name is passed on only when exactly one
                    // group is selected; with several, the command gets null.
                    loggingGroupName = loggingGroupExplorerItem.DisplayName;
                }
            }

            if (loggingGroupIds.Any())
            {
                // Deletion happens through the undo command; this method leaves the tree alone,
                // and UpdateOnDelete removes nodes when delete changes arrive. Unlike
                // ExecuteUndoableCommand, this call does not catch
                // ApplicationLimitExceededException.
                var deleteLoggingGroupCommand = new DeleteLoggingGroupCommandWithBackup(_loggingService, loggingGroupIds.Count == 1 ? loggingGroupName : null,
                    new LoggingBackupData(_loggingService, loggingGroupIds, ObjectType.LoggingGroup), UiServiceProvider, undoableAction);
                await AppContextProvider.CurrentContext.AddToUndoStack(deleteLoggingGroupCommand).ConfigureAwait(true);
            }
        }

        #endregion Delete

        #region Copy/Paste

        public override bool CanCopy()
        {
            return Parent.SelectedItems.Any(item => item is LoggingGroupExplorerItem);
        }

        /// <summary>
        /// Collects the distinct ids of selected group nodes; with none selected it returns a null
        /// backup rather than an empty one.
        /// </summary>
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            var loggingGroups = Parent.SelectedItems.Distinct().ToList().OfType<LoggingGroupExplorerItem>().Select(x => x.ObjectId);
            var loggingGroupIds = loggingGroups.ToList();
            return !loggingGroupIds.Any()
                       ? Task.FromResult<BackupData>(null)
                       : Task.FromResult<BackupData>(new LoggingBackupData(_loggingService, loggingGroupIds, ObjectType.LoggingGroup));
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // A null clipboard returns false; otherwise only clipboard data of group type
            // qualifies.
            return clipboardInfo != null && clipboardInfo.ClipboardData.ObjectType == ObjectType.LoggingGroup;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// A null clipboard is ignored, and clipboard data of any type other than group does
        /// nothing.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (clipboardInfo == null)
            {
                return;
            }

            var clipboardFilePath = clipboardInfo.ClipboardFilePath;

            if (clipboardInfo.ClipboardData.ObjectType == ObjectType.LoggingGroup)
            {
                // The whole clipboard file is deserialised before any changes, and the
                // cancellation token only covers this read.
                var loggingGroups = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<LoggingGroup>(clipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
                foreach (var loggingGroup in loggingGroups)
                {
                    // Fresh ids for each group and each of its records keep the pasted copies from
                    // clashing with the objects they were copied from.
                    loggingGroup.UniqueId = Guid.NewGuid();
                    // The tree position is later taken from the Order read back in
                    // AddLoggingGroupsInExplorer, not from this reset value.
                    loggingGroup.Order = 0;
                    if (loggingGroup.LoggingRecords != null && loggingGroup.LoggingRecords.Count > 0)
                    {
                        loggingGroup.LoggingRecords.ForEach(x =>
                        {
                            x.UniqueId = Guid.NewGuid();
                            x.Order = 0;
                        });
                    }
                }

                var addLoggingGroupCommand = new AddLoggingGroupWithBackupCommand(_loggingService, loggingGroups,
                    new LoggingBackupData(_loggingService, null, ObjectType.LoggingGroup), UiServiceProvider, UndoableAction.Paste);
                await ExecuteUndoableCommand(addLoggingGroupCommand).ConfigureAwait(true);
                // Counts are refreshed here as well as by the add notification, so they are
                // current right after the paste command runs.
                await UpdateCountInLoggingGroup().ConfigureAwait(true);
                await UpdateTotalRecordCount().ConfigureAwait(true);
            }
        }

        #endregion Copy/Paste

        #region Selection

        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
        }

        #endregion Selection

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<DataLoggingPropertyEditorProvider>();
        }

        protected override Task<IList<Domain.Core.PropertySystem.PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull]IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Requests are grouped by type. AllLoggingGroups adds a single all-logging object however
        /// many entries ask for it, groups are fetched in one batch by id, and records and any
        /// other type add nothing.
        /// </summary>
        private async Task<IList<Domain.Core.PropertySystem.PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<Domain.Core.PropertySystem.PropertyObject>();
            foreach (var groupedObjectInfo in objectInfo.GroupBy(o => o.Type))
            {
                var groupedObjectIds = groupedObjectInfo.Select(g => g.UniqueId).ToList();
                switch (groupedObjectInfo.Key)
                {
                    case ObjectType.AllLoggingGroups:
                        propertyObjects.Add(await _loggingService.GetAllLoggingAsync(cancellationToken).ConfigureAwait(true));
                        break;
                    case ObjectType.LoggingGroup:
                        await propertyObjects.AddRangeAsync(_loggingService.GetByIdsAsync<LoggingGroup>(groupedObjectIds, null, cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.LoggingRecord:
                        break;
                }
            }

            return propertyObjects;
        }
        #endregion Public Methods

        #region Protected Method

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams produce a command; any other patch parameters give null.
            return patchParams is ApplyPatchParams setValueParams ? CreatePatchCommandCoreAsync(setValueParams) : Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in the patch is used, and a null new value produces no
            // command.
            var propertyObject = setValueParams.Objects[0];
            var propertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);
            if (value == null)
            {
                return null;
            }

            var patchPropertyInfos = new List<PatchPropertyInfo>
            {
                PatchPropertyInfo.Create(propertyObject, propertyFullName, value)
            };

            var patchesInfo = new List<PatchInfo>
            {
                PatchInfo.Create(propertyObject, patchPropertyInfos)
            };

            switch (propertyObject)
            {
                case LoggingGroup loggingGroup:
                    // After this block the flag is true only when Name is the edited property and
                    // ValidateName failed. For example, renaming to a name another group already
                    // has makes ValidateName false and the flag true, so no command is made; edits
                    // to other properties always get one.
                    var isNameChanged = propertyFullName == "Name";
                    if (isNameChanged)
                    {
                        isNameChanged = !await ValidateName(value.ToString()).ConfigureAwait(true);
                    }

                    if (isNameChanged)
                    {
                        return null;
                    }

                    return new LoggingGroupUpdateByPatchCommand(_loggingService, propertyFullName, loggingGroup, patchesInfo, _patchFactory, UndoableAction.SaveUnmodifiedUniverse);
                case AllDataLogging allDataLogging:
                    // The all-logging command also receives the object's current Name.
                    return new AllLoggingUpdateByPatchCommand(allDataLogging.Name, _loggingService, propertyFullName, patchesInfo, _patchFactory, UndoableAction.SaveUnmodifiedUniverse);
                default:
                    return null;
            }
        }

        #endregion Protected Method

        #region Private Methods

        #region Messages from Mediator

        /// <summary>
        /// Clears the data when the project is closed.
        /// </summary>
        public void ClearData()
        {
            // Unregistering stops mediator messages after the project closes. With _children
            // empty, any method that indexes _children[0] fails until LoadData runs again.
            LoggingConcreteMediator.UnRegisterComponent(this);
            _children.Clear();
        }

        /// <summary>
        /// True only when the name breaks no naming rule and no stored group has exactly that name.
        /// A group renamed to its own current name matches itself, so that also counts as taken.
        /// </summary>
        private async Task<bool> ValidateName(string name)
        {
            var validationErrors = NameValidationHelper.ValidateName(ObjectType.LoggingGroup, name);
            return !validationErrors.Any() && !(await _loggingService.GetNamesAndIdsAsync<LoggingGroup>(v => v.Name == name, CancellationToken.None).ToListAsync().ConfigureAwait(true)).Any();
        }

        private static int GetOrderId()
        {
            // The LoggingsUniverseOrder setting is read on each call and converted with the
            // TryParseToInt32OrDefault extension.
            return ConfigurationManager.AppSettings["LoggingsUniverseOrder"].TryParseToInt32OrDefault();
        }

        /// <summary>
        /// Only "AddLoggingGroup" is handled; any other message is ignored. Being async void,
        /// callers cannot await it, and any exception other than the one ExecuteUndoableCommand
        /// catches is raised on the synchronization context.
        /// </summary>
        public async void MessageFromMediator(string message)
        {
            switch (message)
            {
                case "AddLoggingGroup":
                    // A new group gets a fresh id, and its backup lists that same id. Its tree
                    // node appears later through UpdateOnAdd, not here.
                    var newLoggingGroup = (LoggingGroup)_propertyObjectFactory.CreatePropertyObject(ObjectType.LoggingGroup);
                    newLoggingGroup.UniqueId = Guid.NewGuid();
                    var addLoggingGroupCommand = new AddLoggingGroupWithBackupCommand(_loggingService, new[] { newLoggingGroup }, new LoggingBackupData(_loggingService, new[] { newLoggingGroup.UniqueId }, ObjectType.LoggingGroup), UiServiceProvider);
                    await ExecuteUndoableCommand(addLoggingGroupCommand).ConfigureAwait(true);
                    break;
            }
        }

        #endregion Messages from Mediator

        /// <summary>
        /// Pushes a command onto the application undo stack. When an application limit is exceeded,
        /// it shows a dialog with the limit key and maximum count instead of letting the exception
        /// escape.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand undoCommand)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(undoCommand).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException exception)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(_messageDialogService, exception.Key, exception.MaxCount, "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// Events naming none of the logging types are ignored. Adds are handled before deletes,
        /// renames are handled only when groups are among the types, and a null change list for any
        /// kind is skipped.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                return;
            }

            var hasLoggingGroup = objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.LoggingGroup);
            if (!hasLoggingGroup
                && !objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.AllLoggingGroups)
                && !objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.LoggingRecord)
                && !objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.AllLoggingGroups))
            {
                return;
            }

            // Update for Add
            var addChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Add);
            if (addChanges != null)
            {
                await UpdateOnAdd(addChanges).ConfigureAwait(true);
            }

            // Update for Delete
            var deleteChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete);
            if (deleteChanges != null)
            {
                await UpdateOnDelete(deleteChanges).ConfigureAwait(true);
            }

            // Update for Name
            if (hasLoggingGroup)
            {
                var nameChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Name);
                if (nameChanges != null)
                {
                    UpdateLoggingGroupNames(nameChanges);
                }
            }
        }

        /// <summary>
        /// Looks only at direct children of the first top-level node and renames each group node
        /// named in a change to that change's ObjectFullName; unknown ids are skipped.
        /// </summary>
        private void UpdateLoggingGroupNames(IReadOnlyCollection<Domain.Core.Common.ChangeInfo> nameChanges)
        {
            var prj = _children?.FirstOrDefault();
            if (prj?.Children == null)
            {
                return;
            }

            foreach (var change in nameChanges.Where(c => c.ObjectType == ObjectType.LoggingGroup))
            {
                var item = prj.Children.OfType<LoggingGroupExplorerItem>()
                    .FirstOrDefault(i => i.ObjectId == change.ObjectId);

                item?.UpdateDisplayName(change.ObjectFullName);
            }
        }
        
        /// <summary>
        /// Counts are refreshed after any logging add, even one with records only, because added
        /// records change both the group and total counts.
        /// </summary>
        private async Task UpdateOnAdd(IEnumerable<Domain.Core.Common.ChangeInfo> addChanges)
        {
            var loggingGroupChanges = addChanges.Where(x => x.ObjectType == ObjectType.LoggingGroup).Select(x => x.ObjectId).ToList();
            if (loggingGroupChanges.Any())
            {
                await AddLoggingGroupsInExplorer(loggingGroupChanges).ConfigureAwait(true);
            }

            await UpdateCountInLoggingGroup().ConfigureAwait(true);
            await UpdateTotalRecordCount().ConfigureAwait(true);
        }

        /// <summary>
        /// Projection target that lets the record query fetch only group and record ids rather than
        /// whole records.
        /// </summary>
        private sealed class LoggingRecordId
        {
            /// <summary>
            /// Gets or sets the group id.
            /// </summary>
            /// <value>
            /// The group id.
            /// </value>
            public Guid GroupId { get; set; }

            /// <summary>
            /// Gets or sets the record id.
            /// </summary>
            /// <value>
            /// The record id.
            /// </value>
            public Guid RecordId { get; set; }
        }

        private async Task UpdateCountInLoggingGroup()
        {
            // ToDictionary throws on a repeated key, so each group id must appear on one node
            // only.
            var groupList = _children[0].Children.OfType<LoggingGroupExplorerItem>().ToDictionary(x => x.ObjectId);
            if (groupList.Any())
            {
                // One query over all shown groups returns one row per record. For example, if
                // group A has three records and B has none, the counts become {A: 3}, and B falls
                // back to 0 below.
                var groupIdList = await _loggingService.GetByFilterAsync<LoggingRecord, LoggingRecordId>(x => groupList.Keys.Contains(x.LoggingGroupId), y => new LoggingRecordId { GroupId = y.LoggingGroupId, RecordId = y.UniqueId }, CancellationToken.None).ToListAsync().ConfigureAwait(true);
                var groupCountDictionary = groupIdList.GroupBy(x => x.GroupId).ToDictionary(x => x.Key, y => y.Count());
                foreach (var item in groupList)
                {
                    item.Value.UpdateLoggingRecordCount(groupCountDictionary.TryGetValue(item.Key, out var count) ? count : 0);
                }
            }
        }

        private async Task UpdateTotalRecordCount()
        {
            // Counts records across every group and applies the result only when the first
            // top-level node is the all-logging node.
            var value = await _loggingService.GetAllCountAsync<LoggingRecord>(CancellationToken.None).ConfigureAwait(true);
            (_children[0] as AllLoggingExplorerItem)?.UpdateLoggingRecordCount(value);
        }
        
        /// <summary>
        /// Fetches the full added groups and inserts each by Order. The node matching the pending
        /// selection id is navigated to once, after all inserts, with the all-logging node
        /// expanded.
        /// </summary>
        private async Task AddLoggingGroupsInExplorer(ICollection<Guid> addedLoggingGroupIds)
        {
            var item = await _loggingService.GetByIdsAsync<LoggingGroup>(addedLoggingGroupIds, null, CancellationToken.None).ToListAsync().ConfigureAwait(true);
            LoggingGroupExplorerItem newLoggingGroupItem = null;
            foreach (var loggingGroup in item)
            {
                var newLoggingGroupExplorerItem = new LoggingGroupExplorerItem(loggingGroup.UniqueId, loggingGroup.Name, this, _children[0], loggingGroup.Order);
                _children[0].Children.Insert(GetIndexToInsertAlarmGroup(_children[0].Children, newLoggingGroupExplorerItem), newLoggingGroupExplorerItem);
                if (_loggingGroupIdToSelect == loggingGroup.UniqueId)
                {
                    newLoggingGroupItem = newLoggingGroupExplorerItem;
                    _loggingGroupIdToSelect = null;
                }
            }

            if (newLoggingGroupItem != null)
            {
                _children[0].IsExpanded = true;
                Parent.NavigateToExplorerItemOnObjectModified(newLoggingGroupItem, true);
            }
        }

        /// <summary>
        /// Returns the index of the first child that is not a group or has a larger Order, so equal
        /// orders keep arrival order. For example, with orders [1, 2, 2, 5] and a new order of 2,
        /// the loop stops at index 3 and the node goes between the second 2 and the 5. An empty
        /// list gives 0.
        /// </summary>
        private static int GetIndexToInsertAlarmGroup(IReadOnlyList<ExplorerItemBase> children, LoggingGroupExplorerItem newItem)
        {
            int index;
            for (index = 0; index < children.Count; index++)
            {
                if (!(children[index] is LoggingGroupExplorerItem loggingGroup) || loggingGroup.Order > newItem.Order)
                {
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// If the group node is already shown, it expands the all-logging node and navigates to it
        /// now. Otherwise it remembers the id for AddLoggingGroupsInExplorer, and only the most
        /// recent pending id is kept.
        /// </summary>
        public Task SelectLoggingGroupNode(Guid loggingGroupIdToSelect)
        {
            var loggingGroupNode = _children?.FirstOrDefault()?.Children?.FirstOrDefault(c => c is LoggingGroupExplorerItem && ((LoggingGroupExplorerItem)c).ObjectId == loggingGroupIdToSelect);

            if (loggingGroupNode != null)
            {
                _children[0].IsExpanded = true;
                Parent.NavigateToExplorerItemOnObjectModified(loggingGroupNode, true);
            }
            else
            {
                _loggingGroupIdToSelect = loggingGroupIdToSelect;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Deleted ids are split by type, and other types are ignored. Group deletions remove nodes
        /// and refresh the total. Record deletions refresh both kinds of count, so a change set
        /// holding both refreshes the total twice.
        /// </summary>
        private async Task UpdateOnDelete(IEnumerable<Domain.Core.Common.ChangeInfo> deletedChanges)
        {
            var loggingGroupIds = new List<Guid>();
            var deletedLoggingRecordIds = new List<Guid>();
            foreach (var item in deletedChanges)
            {
                switch (item.ObjectType)
                {
                    case ObjectType.LoggingGroup:
                        loggingGroupIds.Add(item.ObjectId);
                        break;
                    case ObjectType.LoggingRecord:
                        deletedLoggingRecordIds.Add(item.ObjectId);
                        break;
                }
            }

            if (loggingGroupIds.Any())
            {
                DeleteLoggingGroupsInExplorer(loggingGroupIds);
                await UpdateTotalRecordCount().ConfigureAwait(true);
            }

            if (deletedLoggingRecordIds.Any())
            {
                await UpdateCountInLoggingGroup().ConfigureAwait(true);
                await UpdateTotalRecordCount().ConfigureAwait(true);
            }
        }

        private void DeleteLoggingGroupsInExplorer(ICollection<Guid> deletedLoggingGroupIds)
        {
            ExplorerItemBase itemToSelect = null;

            // Iterating a snapshot lets nodes be removed from the live collection without breaking
            // the loop.
            foreach (var item in _children[0].Children.ToList())
            {
                if (!(item is LoggingGroupExplorerItem loggingGroupItem) ||
                    !deletedLoggingGroupIds.Contains(loggingGroupItem.ObjectId))
                {
                    continue;
                }

                var index = _children[0].Children.IndexOf(loggingGroupItem);
                _children[0].Children.Remove(loggingGroupItem);
                // The next selection is the sibling now at the removed index, the previous one if
                // the last node was removed, or the all-logging node if no children remain. For
                // example, deleting C from [A, B, C] leaves index 2 equal to the count of 2, so B
                // is chosen; with several deletions, the last removal decides.
                if (_children[0].Children.Count == 0)
                {
                    itemToSelect = _children[0];
                }
                else if (index == _children[0].Children.Count)
                {
                    itemToSelect = _children[0].Children[index - 1];
                }
                else
                {
                    itemToSelect = _children[0].Children[index];
                }
            }

            Parent.NavigateToExplorerItemOnObjectModified(itemToSelect, true);
        }

        #endregion Private Methods
    }
}
