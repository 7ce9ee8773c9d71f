/*
 * Builds and maintains the alarm branch of a project explorer tree. The branch is a root
 * all-alarms node that holds a system-error node and one node per alarm group in Order sequence,
 * followed by an operation-log node. LoadData fills the tree from the alarm service and registers
 * with the alarm mediator, and ClearData reverses both. Copy, delete, paste, adding a group and
 * property edits are wrapped in undo commands pushed onto the current app context's undo stack.
 * This class changes the tree only when OnObjectModifiedAsync later reports add, delete or update
 * changes. SelectAlarmGroupNode and _alarmGroupIdToSelect work with that change handling so that a
 * group added after selection was requested gets navigated to.
 */
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Helpers;
using Bellero.Modules.AlarmManagement.Interfaces;
using Bellero.Modules.AlarmManagement.Undo;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Exceptions = Bellero.Shared.Exceptions;

namespace Bellero.Modules.AlarmManagement.ViewModels.Explorer
{
    internal sealed class AlarmExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, IAlarmViewMediatorComponent, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Top-level nodes. After LoadData, index 0 is the all-alarms node and the last entry is
        /// the operation-log node. The navigation lookup, RemoveExplorerItems and the refresh
        /// helpers depend on those positions.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IPatchFactory _patchFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IAlarmService _service;
        /// <summary>
        /// Root all-alarms node created in LoadData. It is passed as the parent of every alarm
        /// group node built here, and its Children list begins with the system-error node.
        /// </summary>
        private AllAlarmExplorerItem _allAlarmExplorerItemBase;
        private readonly IMessageDialogService _messageDialogService;
        /// <summary>
        /// Group id requested through SelectAlarmGroupNode before its node existed.
        /// OnObjectAddAsync clears it when that group is added. A matching id is the only case in
        /// which a newly added group node gets navigated to.
        /// </summary>
        private Guid? _alarmGroupIdToSelect;

        /// <summary>
        /// Resolves every collaborator once. If the property object factory, patch factory, alarm
        /// service or serializer comes back null, construction stops with an InvalidOperation
        /// exception. The message dialog service is taken from the UI provider without such a
        /// check.
        /// </summary>
        public AlarmExplorerItemViewModel(IUIServiceProvider uiServiceProvider, [NotNull] IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            _children = new ObservableCollection<ExplorerItemBase>();
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>();
            if (_propertyObjectFactory == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.");
            }

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            }

            _service = serviceClientFactory.GetInstance<IAlarmService>();
            if (_service == null)
            {
                throw Exceptions.InvalidOperation("AlarmService is not initialized.");
            }

            _messageDialogService = uiServiceProvider.Resolve<IMessageDialogService>();
            _propertyObjectSerializer = serviceClientFactory.GetInstance<IPropertyObjectSerializer>();
            if (_propertyObjectSerializer == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectSerializer is not initialized.");
            }
        }

        public override IList<ExplorerItemBase> Children
        {
            get
            {
                return _children;
            }
        }

        public override string DisplayName
        {
            get
            {
                // The label is looked up in the alarm localization resource on every read, so it
                // follows the current language.
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization", "TXT_ALARMS_UNIVERSE");
            }
        }

        public override string IconName
        {
            get
            {
                return "AlarmAndEvents";
            }
        }

        public int OrderId
        {
            get
            {
                // Reads the AlarmsUniverseOrder app setting on every access, through GetOrderId.
                // It throws when the setting is missing or is not an integer.
                return GetOrderId();
            }
        }

        public override StoreInfo StoreInfo
        {
            get
            {
                // Store information is available only when the parent implements
                // IProjectExplorerViewModelManager. Any other parent, or no parent, yields null.
                var projectExplorerManager = Parent as IProjectExplorerViewModelManager;
                return projectExplorerManager?.StoreInfo;
            }
        }

        public override Task AfterLoad()
        {
            // Publishes the parent explorer's composition key through the static
            // AlarmScreenController property so that alarm screens can use the same key.
            AlarmScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            // Always allows the paste to proceed. Whether the clipboard content fits is decided by
            // CanPaste.
            return true;
        }
        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            var selectedObjectArgs = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            // The base arguments are returned unchanged when the base supplied a selected-object
            // list whose first entry is null, or when nothing is selected. Otherwise the display
            // options are tuned from the type of the first selected item only.
            if (selectedObjectArgs.SelectedObjects != null && (selectedObjectArgs.SelectedObjects.FirstOrDefault() == null || selectedItems.Count < 1))
            {
                return selectedObjectArgs;
            }
            // Root, bool-alarm and level-alarm nodes hide both Name and Description. Operation-log
            // and system-error nodes show Name read-only. Alarm group nodes show Name as editable,
            // and only their names are checked by ValidateName in SetAlarmGroupValueAsync.
            if (selectedItems[0] is AllAlarmExplorerItem || selectedItems[0] is BoolAlarmExplorerItem || selectedItems[0] is LevelAlarmExplorerItem)
            {
                selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
                selectedObjectArgs.PropertyDisplayOptions.ShowNameProperty = false;
            }
            else if (selectedItems[0] is OperationLogExplorerItem || selectedItems[0] is SystemErrorGroupExplorerItem)
            {
                selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
                selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable = false;
            }
            else if (selectedItems[0] is AlarmGroupExplorerItem)
            {
                selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
                selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable = true;
            }

            return selectedObjectArgs;
        }

        public override bool CanCopy()
        {
            // Copy is offered when any selected item implements IMutability and reports CanCopy.
            // Copy itself backs up only alarm group items.
            return Parent.SelectedItems.Any(s => s is IMutability mutableExplorerItem && mutableExplorerItem.CanCopy);
        }

        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            // The singleton node types are treated as always existing, and unlisted types as never
            // existing. For alarm groups the store count must equal ids.Count. For example, three
            // ids of which two are stored give a count of 2, which is not 3, so the result is
            // false. An empty id list returns false before any query is made.
            switch (objectType)
            {
                case ObjectType.AlarmGroup:
                    if (!ids.Any()) { return false; }
                    var count = await _service.GetCountAsync<AlarmGroup>(x => ids.Contains(x.UniqueId)).ConfigureAwait(true);
                    return count == ids.Count;
                case ObjectType.AllAlarm:
                case ObjectType.SystemErrorGroup:
                case ObjectType.OperationLog:
                    return true;
            }

            return false;
        }

        public override bool CanMultiSelect(ExplorerItemBase explorerItem)
        {
            // Multi-selection is limited to alarm group nodes. It is also allowed only when the
            // item already first in the selection is an alarm group.
            return base.CanMultiSelect(explorerItem) && explorerItem is AlarmGroupExplorerItem && Parent.SelectedItems.FirstOrDefault() is AlarmGroupExplorerItem;
        }

        public override bool CanDelete()
        {
            return Parent.SelectedItems.Any(s => s is IMutability mutableExplorerItem && mutableExplorerItem.CanDelete);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Only alarm group clipboard data can be pasted here. Paste repeats this type check
            // before deserializing.
            return clipboardInfo.ClipboardData.ObjectType == ObjectType.AlarmGroup;
        }

        public void ClearData()
        {
            // Reverses what LoadData sets up. LoadData adds to _children without clearing it, so
            // reloading without calling this first would produce a second set of top-level nodes.
            AlarmViewMediator.UnRegisterComponent(this);
            _children.Clear();
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Duplicates are removed before filtering, and only alarm group nodes contribute ids.
            // When no group is selected the result is a null backup rather than an empty one.
            var groupIds = Parent.SelectedItems.Distinct().ToList().OfType<AlarmGroupExplorerItem>().Select(x => x.Id).ToList();
            if (!groupIds.Any())
            {
                return Task.FromResult<BackupData>(null);
            }

            return Task.FromResult<BackupData>(new AlarmDataBackup(_service, groupIds, ObjectType.AlarmGroup));
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The confirmation dialog is skipped when the action is UndoableActionList. In every
            // other case the user must answer Yes, or nothing is deleted.
            if (undoableAction != UndoableAction.UndoableActionList && ShowMessageDialog() != MessageDialogResult.Yes)
            {
                return;
            }

            // When several groups are selected, deleteAlarm ends up holding the name of the last
            // one in selection order, and that name is passed to the delete command.
            var deleteAlarm = string.Empty;
            var groupIds = new Collection<Guid>();
            foreach (var selectedItem in Parent.SelectedItems)
            {
                if (selectedItem is AlarmGroupExplorerItem alarmExplorerItem)
                {
                    groupIds.Add(alarmExplorerItem.Id);
                    deleteAlarm = alarmExplorerItem.Name;
                }
            }
            if (groupIds.Count > 0)
            {
                // The deletion runs inside an undo command built from a backup of the selected
                // group ids. This method leaves the tree untouched; the nodes are removed in
                // OnObjectModifiedAsync when the delete changes arrive.
                await AppContextProvider.CurrentContext.AddToUndoStack(
                    new AlarmGroupDeleteCommandByBackup(_service, deleteAlarm, new AlarmDataBackup(_service, groupIds, ObjectType.AlarmGroup), UiServiceProvider, undoableAction)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Asks a localized Yes/No confirmation question with Yes as the default button, and
        /// returns the button chosen.
        /// </summary>
        private MessageDialogResult ShowMessageDialog()
        {
            var alertText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_CONFIRMATION_LABEL");
            var deleteText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_DELETE_LABEL");
            var messageDialogInfo = new MessageDialogInfo
            {
                Caption = deleteText,
                Title = alertText,
                Image = MessageDialogImage.Questionmark,
                DialogButtons = MessageDialogButtonGroup.YesNo,
                DefaultButton = MessageDialogResult.Yes
            };

            return _messageDialogService.ShowMessageDialog(messageDialogInfo);
        }

        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            // Bool-alarm and level-alarm nodes navigate with their parent group's id under the
            // AlarmGroup type. The singleton nodes navigate by view key alone. Any other item
            // yields null arguments.
            switch (explorerItem)
            {
                case AlarmGroupExplorerItem groupExplorerItem:
                    return GetNavigateToViewInfo("AlarmGroupExplorer", ObjectType.AlarmGroup, groupExplorerItem.Id);
                case BoolAlarmExplorerItem boolAlarmExplorerItem:
                    return GetNavigateToViewInfo("BoolAlarmExplorer", ObjectType.AlarmGroup, boolAlarmExplorerItem.ParentId);
                case LevelAlarmExplorerItem levelAlarmExplorerItem:
                    return GetNavigateToViewInfo("LevelAlarmExplorer", ObjectType.AlarmGroup, levelAlarmExplorerItem.ParentId);
                case AllAlarmExplorerItem _:
                    return GetNavigateToViewInfo("AllAlarmExplorer");
                case SystemErrorGroupExplorerItem _:
                    return GetNavigateToViewInfo("SystemErrorExplorer");
                case OperationLogExplorerItem _:
                    return GetNavigateToViewInfo("OperationLogExplorer");
                default:
                    return default(NavigateToViewEventArgs);
            }
        }

        private static NavigateToViewEventArgs GetNavigateToViewInfo(string viewKey, ObjectType? objectType = null, Guid? objectId = null)
        {
            var navigateToViewEventArgs = new NavigateToViewEventArgs(viewKey);
            // An object identifier is attached only when both a type and an id are given. The
            // singleton views therefore carry an empty ObjectsToNavigate list.
            if (objectType.HasValue && objectId.HasValue)
            {
                var navigationObjectIdentifier = new NavigationObjectIdentifier(objectType.Value, uniqueId: objectId.Value);
                navigateToViewEventArgs.ObjectsToNavigate.Add(navigationObjectIdentifier);
            }
            return navigateToViewEventArgs;
        }

        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg)
        {
            IList<ExplorerItemBase> explorerItems = new List<ExplorerItemBase>();

            // Editor and explorer keys map onto the fixed tree layout. All-alarms maps to the
            // first top-level node, operation log to the last, and the system-error view to the
            // first child of the all-alarms node.
            switch (arg.ViewKey)
            {
                case "AllAlarmEditor":
                case "AllAlarmExplorer":
                    explorerItems.Add(_children.First());
                    break;
                case "OperationLogEditor":
                case "OperationLogExplorer":
                    explorerItems.Add(_children.Last());
                    break;
                case "SystemErrorExplorer":
                    explorerItems.Add(_children.First().Children.First());
                    break;
                case "AlarmGroupEditor":
                case "AlarmGroupExplorer":
                    // Group, bool-alarm and level-alarm keys resolve through the identifiers
                    // carried by the navigation arguments. Keys not listed here produce an empty
                    // list.
                    explorerItems.AddRange(GetAlarmExplorerItems<AlarmGroupExplorerItem>(arg.ObjectsToNavigate));
                    break;
                case "BoolAlarmExplorer":
                case "BoolAlarmEditor":
                    explorerItems.AddRange(GetAlarmExplorerItems<BoolAlarmExplorerItem>(arg.ObjectsToNavigate));
                    break;
                case "LevelAlarmExplorer":
                case "LevelAlarmEditor":
                    explorerItems.AddRange(GetAlarmExplorerItems<LevelAlarmExplorerItem>(arg.ObjectsToNavigate));
                    break;
                default:
                    {
                        return Task.FromResult(explorerItems);
                    }
            }

            return Task.FromResult(explorerItems);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<AlarmPropertyEditorProvider>();
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            // The null check runs in this non-async wrapper. A null argument therefore throws
            // directly to the caller instead of surfacing later from a faulted task.
            if (objectInfo == null)
            {
                throw new ArgumentNullException("objectInfo");
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObject = new List<PropertyObject>();
            // Requests are grouped by object type, so each type costs at most one service call.
            // For group and alarm types the ids are fetched together. For the singleton types the
            // ids are ignored and exactly one object is added, however many entries of that type
            // were asked for. Types without a case add nothing.
            foreach (var group in objectInfo.GroupBy(o => o.Type))
            {
                var groupIds = group.Select(g => g.UniqueId).ToList();
                switch (group.Key)
                {
                    case ObjectType.AllAlarm:
                        propertyObject.Add(await _service.GetAllAlarmAsync(cancellationToken).ConfigureAwait(true));
                        break;
                    case ObjectType.AlarmGroup:
                        await propertyObject.AddRangeAsync(_service.GetByIdsAsync<AlarmGroup>(groupIds, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.Alarm:
                        await propertyObject.AddRangeAsync(_service.GetByIdsAsync<AlarmObject>(groupIds, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.SystemErrorGroup:
                        propertyObject.Add(await _service.GetSystemErrorGroupAsync(cancellationToken));
                        break;
                    case ObjectType.OperationLog:
                        propertyObject.Add(await _service.GetOperationLogAsync(cancellationToken).ConfigureAwait(true));
                        break;
                }
            }

            return propertyObject;
        }

        public override async Task LoadData()
        {
            // Steps run in this order. First the component registers with the mediator. Then the
            // root is created with the system-error node as its child 0, so that group nodes
            // follow it. The root's display name is refreshed only after every group node exists.
            // The operation-log node is appended last, so it becomes _children.Last().
            AlarmViewMediator.RegisterComponent(this);
            _allAlarmExplorerItemBase = new AllAlarmExplorerItem(_service, this, this);
            _allAlarmExplorerItemBase.Children.Add(new SystemErrorGroupExplorerItem(this, this));
            _children.Add(_allAlarmExplorerItemBase);

            // With a null filter, every alarm group is fetched and projected to its name, id and
            // Order, with Order narrowed to int. The loop then inserts the groups in ascending
            // Order.
            var nodeInfoCollection = await _service.GetByFilterAsync<AlarmGroup, NodeInfo>(null, x => new NodeInfo { Name = x.Name, UniqueId = x.UniqueId, Order = (int)x.Order }).ToListAsync().ConfigureAwait(true);
            foreach (var group in nodeInfoCollection.OrderBy(a => a.Order))
            {
                var alarmGroupNode = new AlarmGroupExplorerItem(_service, group.UniqueId, group.Name, this, _allAlarmExplorerItemBase, group.Order);
                _allAlarmExplorerItemBase.Children.Add(alarmGroupNode);
                // The children's display name updates are started without being awaited, while the
                // group's own update is awaited before the next group is built.
                alarmGroupNode.Children.ForEach(c => ((IDynamicNameExplorerItem)c).UpdateDisplayNameAsync().ConfigureAwait(true));
                await alarmGroupNode.UpdateDisplayNameAsync().ConfigureAwait(true);
            }

            await _allAlarmExplorerItemBase.UpdateDisplayNameAsync().ConfigureAwait(true);
            _children.Add(new OperationLogExplorerItem(this, this));
        }

        /// <summary>
        /// Only the AddAlarmGroup message is handled; every other message returns at once. The new
        /// group comes from the property object factory and gets a fresh Guid, which is also the id
        /// its backup refers to.
        /// </summary>
        public async void MessageFromMediator(AlarmMediatorMessage message)
        {
            if (message != AlarmMediatorMessage.AddAlarmGroup)
            {
                return;
            }

            var alarmGroup = (AlarmGroup)_propertyObjectFactory.CreatePropertyObject(ObjectType.AlarmGroup, null, null, null);
            alarmGroup.UniqueId = Guid.NewGuid();
            var addText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");
            // The add runs as an undo command with a localized progress label. Its node is
            // inserted later by OnObjectAddAsync, and ExecuteUndoableCommandAsync turns an
            // application limit error into a dialog.
            await ExecuteUndoableCommandAsync(new AddAlarmGroupUndoCommandByBackup(_service, new List<AlarmGroup> { alarmGroup }, new AlarmDataBackup(_service, new List<Guid> { alarmGroup.UniqueId }, ObjectType.AlarmGroup), UiServiceProvider), true, addText).ConfigureAwait(true);
        }

        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
            // The root, alarm group, bool-alarm and level-alarm nodes all count as having an alarm
            // group selected. The system-error node, the operation-log node and a null item do
            // not.
            var isAlarmGroupSelected = explorerItem is AllAlarmExplorerItem || explorerItem is AlarmGroupExplorerItem || explorerItem is BoolAlarmExplorerItem || explorerItem is LevelAlarmExplorerItem;
           AlarmViewMediator.SendMessage(isAlarmGroupSelected ? AlarmMediatorMessage.IsAlarmGroupSelected : AlarmMediatorMessage.IsAlarmGroupNotSelected, this);
        }

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            var fileName = clipboardInfo.ClipboardFilePath;
            if (clipboardInfo.ClipboardData.ObjectType == ObjectType.AlarmGroup)
            {
                // Reads every alarm group stored in the clipboard file, stopping early if the
                // cancellation token fires.
                var alarmGroups = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<AlarmGroup>(fileName).ToListAsync(cancellationToken).ConfigureAwait(true);
                // Before the add, each pasted group has its UniqueId set to Guid.Empty and its
                // Order reset to 0. Each alarm inside it receives a new Guid and an Order of 0.
                alarmGroups.ForEach(ag =>
                {
                    ag.UniqueId = Guid.Empty;
                    ag.Order = 0L;
                    ag.Alarms.ForEach(a =>
                    {
                        a.UniqueId = Guid.NewGuid();
                        a.Order = 0L;
                    });
                });
                var pasteText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PASTE");
                // The paste runs through the same add command as a new group, here tagged
                // UndoableAction.Paste. Its backup is built with a null id list.
                await ExecuteUndoableCommandAsync(new AddAlarmGroupUndoCommandByBackup(_service, alarmGroups, new AlarmDataBackup(_service, null, ObjectType.AlarmGroup), UiServiceProvider, UndoableAction.Paste), true, pasteText).ConfigureAwait(true);
            }
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only set-value parameters of type ApplyPatchParams produce a command. Any other
            // patch parameters return a null command.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in the parameters is patched. Its new value is looked up by
            // that object's UniqueId.
            var propertyObject = setValueParams.Objects[0];
            var propertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);
            // Dispatches on the runtime type of the object to the matching setter. Types without a
            // setter return a null command.
            return propertyObject switch
            {
                AllAlarm _ => SetAllAlarmValueAsync(propertyObject, propertyFullName, value),
                SystemErrorGroup _ => SetSystemErrorGroupValueAsync(propertyObject, propertyFullName, value),
                OperationLog _ => SetOperationLogValueAsync(propertyObject, propertyFullName, value),
                AlarmGroup _ => SetAlarmGroupValueAsync(propertyObject, propertyFullName, value),
                _ => Task.FromResult<UndoCommand>(null),
            };
        }

        private async Task<UndoCommand> SetAlarmGroupValueAsync(PropertyObject propertyObject, string propertyFullName, object value)
        {
            if (!(propertyObject is AlarmGroup))
            {
                return null;
            }

            // A Name change with a null value, or with a name that ValidateName rejects, returns a
            // null command and leaves the group as it was. Other properties accept any value, null
            // included, whereas the three singleton setters refuse null for every property.
            if (propertyFullName == "Name" && (value == null || !await ValidateName(value.ToString()).ConfigureAwait(true)))
            {
                return null;
            }

            // A single-property patch is wrapped for a single object. The resulting command
            // records the property name and is tagged as a property edit.
            var propertyList = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(propertyObject, propertyFullName, value) };
            var patchInfoList = new List<PatchInfo> { PatchInfo.Create(propertyObject, propertyList) };
            return new AlarmGroupUpdateByPatchUndoCommand(propertyObject, _service, propertyFullName, patchInfoList, _patchFactory, UndoableAction.EditProperty);
        }

        private async Task<bool> ValidateName(string name)
        {
            // Any syntax error reported by NameValidationHelper rejects the name before the
            // service is queried.
            if (NameValidationHelper.ValidateName(ObjectType.AlarmGroup, name).Any())
            {
                return false;
            }

            // The name must also not match any stored group exactly. The query includes the group
            // being edited, so setting a group's name to its current value also returns false.
            return !(await _service.GetNamesAndIdsAsync<AlarmGroup>(v => v.Name == name).ToListAsync().ConfigureAwait(true)).Any();
        }

        protected override async Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            // Only the first selected item is converted. A null list throws ArgumentNullException,
            // and a null first item throws InvalidOperation.
            var explorerItem = ValidateParam(selectedItems);
            return await ConvertToPropertyObjectsInternalAsync(explorerItem).ConfigureAwait(true);
        }

        private static ExplorerItemBase ValidateParam(IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems == null)
            {
                throw new ArgumentNullException("selectedItems");
            }

            var explorerViewModel = selectedItems.FirstOrDefault();
            if (explorerViewModel == null)
            {
                throw Exceptions.InvalidOperation("Selected explorerItem cannot be null");
            }

            return explorerViewModel;
        }

        private async Task<IList<PropertyObject>> ConvertToPropertyObjectsInternalAsync(ExplorerItemBase explorerItem)
        {
            IList<PropertyObject> propertyObjects = new List<PropertyObject>();
            // Each item kind maps to its own service fetch, always run with
            // CancellationToken.None. Bool-alarm nodes, level-alarm nodes and unknown items match
            // the default arm and produce an empty list.
            PropertyObject propertyObject = explorerItem switch
            {
                AllAlarmExplorerItem _ => await _service.GetAllAlarmAsync(CancellationToken.None).ConfigureAwait(true),
                SystemErrorGroupExplorerItem _ => await _service.GetSystemErrorGroupAsync(CancellationToken.None).ConfigureAwait(true),
                OperationLogExplorerItem _ => await _service.GetOperationLogAsync(CancellationToken.None).ConfigureAwait(true),
                AlarmGroupExplorerItem alarmGroupExplorerItem => await _service.GetByIdAsync<AlarmGroup>(alarmGroupExplorerItem.Id, cancellationToken: CancellationToken.None).ConfigureAwait(true),
                _ => null,
            };
            // A fetch that returns null, such as a group that no longer exists, also yields an
            // empty list rather than a list holding null.
            if (propertyObject == null)
            {
                return propertyObjects;
            }

            propertyObjects.Add(propertyObject);
            return propertyObjects;
        }

        private Task<UndoCommand> SetOperationLogValueAsync(PropertyObject propertyObject, string propertyFullName, object value)
        {
            // A null value rejects the edit for any operation-log property, and so does an object
            // that is not an OperationLog.
            if (value == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (!(propertyObject is OperationLog))
            { 
                return Task.FromResult<UndoCommand>(null); 
            }

            var propertyList = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(propertyObject, propertyFullName, value) };
            var patchInfoList = new List<PatchInfo> { PatchInfo.Create(propertyObject, propertyList) };
            return Task.FromResult<UndoCommand>(new OperationLogUpdateByPatchCommand(UiServiceProvider, propertyObject, _service, propertyFullName, patchInfoList, _patchFactory, UndoableAction.EditProperty));
        }

        private Task<UndoCommand> SetSystemErrorGroupValueAsync(PropertyObject propertyObject, string propertyFullName, object value)
        {
            // Same rules as the operation-log setter: a null value or a non-SystemErrorGroup
            // object yields no command.
            if (value == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (!(propertyObject is SystemErrorGroup))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var propertyList = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(propertyObject, propertyFullName, value) };
            var patchInfoList = new List<PatchInfo> { PatchInfo.Create(propertyObject, propertyList) };
            return Task.FromResult<UndoCommand>(new SystemErrorUpdateByPatchCommand(propertyObject, _service, propertyFullName, patchInfoList, _patchFactory, UndoableAction.EditProperty));
        }

        private Task<UndoCommand> SetAllAlarmValueAsync(PropertyObject propertyObject, string propertyFullName, object value)
        {
            // Same rules again for the all-alarms object: a null value or a non-AllAlarm object
            // yields no command.
            if (value == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (!(propertyObject is AllAlarm))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var propertyList = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(propertyObject, propertyFullName, value) };
            var patchInfoList = new List<PatchInfo> { PatchInfo.Create(propertyObject, propertyList) };
            return Task.FromResult<UndoCommand>(new AllAlarmUpdateByPatchCommand(propertyObject, _service, propertyFullName, patchInfoList, _patchFactory, UndoableAction.EditProperty));
        }

        /// <summary>
        /// Only ApplicationLimitExceededException is caught. It is shown as a dialog with the
        /// allowed maximum under the alarm group limit text, and every other exception reaches the
        /// caller.
        /// </summary>
        private async Task ExecuteUndoableCommandAsync(UndoCommand command, bool showProgress = false, string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException application)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(_messageDialogService, "APPLICATION_LIMIT_ALARM_GROUP",
                               application.MaxCount, "Bellero.Project.Localization");
            }
        }

        private IEnumerable<ExplorerItemBase> GetAlarmExplorerItems<TExplorerType>(IList<NavigationObjectIdentifier> navigationObjectIdentifiers)
            where TExplorerType : ExplorerItemBase, IAlarmExplorerItem
        {
            var groupIds = new List<Guid>();
            // An AlarmGroup identifier contributes its own id, and an Alarm identifier contributes
            // its first parent id. Identifiers of other types are ignored.
            foreach (var navigationObjectIdentifier in navigationObjectIdentifiers)
            {
                if (navigationObjectIdentifier.ObjectType == ObjectType.AlarmGroup)
                {
                    groupIds.Add(navigationObjectIdentifier.UniqueId);
                }
                else if (navigationObjectIdentifier.ObjectType == ObjectType.Alarm)
                {
                    groupIds.Add(navigationObjectIdentifier.ParentIds.First());
                }
            }

            // Matches nodes of the requested type anywhere under the top-level nodes whose Id or
            // ParentId is in the collected set. For example, an Alarm identifier whose first
            // parent is G, asked for the bool-alarm view, returns the bool-alarm node under G.
            return FlattenChildrenOfType<TExplorerType>(_children).Where(x => groupIds.Contains(x.Id) || groupIds.Contains(x.ParentId));
        }

        private async Task<ExplorerItemBase> GetAlarmGroupExplorerItemAsync(Guid uniqueGuid)
        {
            // The service is asked first, so a group that is no longer stored yields null even if
            // its node remains. Only direct children of the root are searched.
            var alarmGroup = await _service.GetByIdAsync<AlarmGroup>(uniqueGuid).ConfigureAwait(true);
            return alarmGroup == null ? null : _children.FirstOrDefault()?.Children.FirstOrDefault(child => child is AlarmGroupExplorerItem groupItem && groupItem.Id == alarmGroup.UniqueId);
        }

        private static int GetOrderId()
        {
            // Throws InvalidOperationException when the setting is absent or does not parse as an
            // Int32.
            if (!ConfigurationManager.AppSettings["AlarmsUniverseOrder"].TryParseToInt32(out var orderId))
            {
                throw new InvalidOperationException("AlarmsUniverseOrder" + " app setting could not be loaded");
            }

            return orderId;
        }

        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Events that carry no AlarmGroup or Alarm type are ignored. The rest are handled in a
            // fixed order: adds first, then deletes, then updates.
            if (objectModifiedEventArgs?.ObjectTypes == null || !objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.AlarmGroup || x == ObjectType.Alarm))
            {
                return;
            }

            var addChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.AddChange);
            if (addChanges != null)
            {
                await OnObjectAddAsync(addChanges).ConfigureAwait(true);
            }

            var deleteChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.DeleteChange);
            if (deleteChanges != null)
            {
                foreach (var deleteChange in deleteChanges)
                {
                    // RemoveExplorerItems returns -1 for alarm deletions. For a group deletion it
                    // returns the index of the sibling to select afterwards, and that index drives
                    // the navigation below.
                    var index = RemoveExplorerItems(deleteChange);
                    if (deleteChange.ObjectType == ObjectType.AlarmGroup)
                    {
                        await RefreshCountAndSelection(ObjectType.AlarmGroup, deleteChange.ObjectId, index, true, false).ConfigureAwait(true);
                    }
                }

                // Each distinct parent group of the deleted alarms is refreshed once, however many
                // of its alarms were removed.
                var parentIds = deleteChanges.Where(r => r.ObjectType == ObjectType.Alarm).SelectMany(r => r.ParentIds).Distinct();
                foreach (var parentId in parentIds)
                {
                    await RefreshCountAndSelection(ObjectType.Alarm, parentId, -1, false).ConfigureAwait(true);
                }
            }

            var updateChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.UpdateChange);
            if (updateChanges == null)
            {
                return;
            }

            foreach (var changeInfo in updateChanges)
            {
                // Only group nodes whose group is still stored and present in the tree have their
                // display name refreshed.
                if (changeInfo.ObjectType == ObjectType.AlarmGroup && await GetAlarmGroupExplorerItemAsync(changeInfo.ObjectId).ConfigureAwait(true) is IDynamicNameExplorerItem dynamicNameExplorerItem)
                {
                    await dynamicNameExplorerItem.UpdateDisplayNameAsync().ConfigureAwait(true);
                }
            }
        }

        private async Task OnObjectAddAsync(IReadOnlyCollection<ChangeInfo> addChanges)
        {
            var addGroupsIds = new List<Guid>();
            // Using a HashSet means a group gaining several alarms in one event is refreshed only
            // once.
            var alarmParentId = new HashSet<Guid>();

            foreach (var changeInfo in addChanges)
            {
                switch (changeInfo.ObjectType)
                {
                    case ObjectType.AlarmGroup:
                        addGroupsIds.Add(changeInfo.ObjectId);
                        break;
                    case ObjectType.Alarm:
                        alarmParentId.AddRange(changeInfo.ParentIds);
                        break;
                }
            }

            if (addGroupsIds.Any())
            {
                // Fetches the added groups in one call. Ids the service does not return simply
                // produce no node.
                var addAlarmGroups = await _service.GetByIdsAsync<AlarmGroup>(addGroupsIds).ToListAsync().ConfigureAwait(true);
                var alarmGroupNodes = _children.First().Children;
                foreach (var addAlarmGroup in addAlarmGroups)
                {
                    var alarmGroup = new AlarmGroupExplorerItem(_service, addAlarmGroup.UniqueId, addAlarmGroup.Name, this, _allAlarmExplorerItemBase, addAlarmGroup.Order);
                    // Each new node is placed by its Order among the existing group nodes, after
                    // the system-error node at index 0.
                    alarmGroupNodes.Insert(GetIndexToInsertAlarmGroup(alarmGroupNodes, alarmGroup), alarmGroup);

                    // When the added group is the one a pending SelectAlarmGroupNode call asked
                    // for, the pending id is cleared and the refresh is told to navigate to it.
                    // Every other added group is expanded but not selected.
                    var ignoreSelection = _alarmGroupIdToSelect is { } idToFilterAndDelete && idToFilterAndDelete == addAlarmGroup.UniqueId;
                    if (ignoreSelection)
                    {
                        _alarmGroupIdToSelect = null;
                    }

                    await RefreshCountAndSelection(ObjectType.AlarmGroup, addAlarmGroup.UniqueId, -1, false, !ignoreSelection).ConfigureAwait(true);
                }
            }

            if (alarmParentId.Any())
            {
                // Each parent group that gained alarms has its name refreshed. No selection is
                // involved, since Alarm is passed as the type.
                await alarmParentId.ForEachAsync(async id =>
                {
                    await RefreshCountAndSelection(ObjectType.Alarm, id, -1, false).ConfigureAwait(true);
                }).ConfigureAwait(true);
            }
        }

        private static int GetIndexToInsertAlarmGroup(IReadOnlyList<ExplorerItemBase> children, AlarmGroupExplorerItem newItem)
        {
            // Starts at 1 to stay after the system-error node. It stops at the first node that is
            // not a group, or at the first group with a greater Order, so a new group with an
            // equal Order goes after the existing ones. For example, with children [SysErr, G
            // order 1, G order 3], a new order 2 stops at 2, while a new order 3 runs to 3, the
            // end.
            var index = 1;
            for (; index < children.Count; index++)
            {
                if ((children[index] is not AlarmGroupExplorerItem alarmGroupExplorerItem) || alarmGroupExplorerItem.Order > newItem.Order)
                {
                    break;
                }
            }

            return index;
        }

        public Task SelectAlarmGroupNode(Guid alarmGroupIdToSelect)
        {
            // Only direct children of the root are searched. If the node exists, both the root and
            // the node are expanded and the node is navigated to. Otherwise the id is remembered
            // for OnObjectAddAsync, and a later call overwrites any id still pending.
            var alarmGroupNode = _children.FirstOrDefault()
                ?.Children.FirstOrDefault(c => c is AlarmGroupExplorerItem alarmGroupExplorerItem && alarmGroupExplorerItem.Id == alarmGroupIdToSelect);
            if (alarmGroupNode != null)
            {
                _children.First().IsExpanded = true;
                alarmGroupNode.IsExpanded = true;
                Parent.NavigateToExplorerItemOnObjectModified(alarmGroupNode);
            }
            else
            {
                _alarmGroupIdToSelect = alarmGroupIdToSelect;
            }

            return Task.CompletedTask;
        }

        private int RemoveExplorerItems(ChangeInfo change)
        {
            var index = -1;
            var allAlarms = _children.FirstOrDefault();
            if (allAlarms == null)
            {
                // Throws when the root node is missing. For a group change it also throws when no
                // group node with that id exists. Changes of any other type leave the tree alone
                // and return -1.
                throw Exceptions.InvalidOperation("AllAlarm Node cannot be null");
            }

            switch (change.ObjectType)
            {
                case ObjectType.AlarmGroup:
                    {
                        var alarmGroupToRemove = allAlarms.Children.IndexOf(child => child is AlarmGroupExplorerItem alarmGroupExplorerItem && alarmGroupExplorerItem.Id == change.ObjectId);
                        if (alarmGroupToRemove == -1)
                        {
                            throw Exceptions.InvalidOperation("Child Cannot be null");
                        }

                        allAlarms.Children.RemoveAt(alarmGroupToRemove);
                        // After removal, the removed index is kept when the last index is still
                        // greater than it; otherwise it steps back one. With [SysErr, A, B, C],
                        // removing A at 1 gives [SysErr, B, C] and 2 > 1, so 1 (B). Removing C at
                        // 3 gives 2 (B).
                        index = allAlarms.Children.Count - 1 > alarmGroupToRemove ? alarmGroupToRemove : alarmGroupToRemove - 1;
                        break;
                    }
            }

            return index;
        }

        private async Task RefreshCountAndSelection(ObjectType objectType, Guid alarmGroupId, int alarmGroupIndex, bool isDelete = false, bool ignoreSelection = false)
        {
            // The root's display name is refreshed first on every call, whatever kind of change
            // triggered it.
            if (_children.FirstOrDefault() is IDynamicNameExplorerItem dynamicNameExplorerItem)
            {
                await dynamicNameExplorerItem.UpdateDisplayNameAsync().ConfigureAwait(true);
            }

            // After a group deletion, the node at the precomputed index is selected while groups
            // remain under the root. When only the system-error node is left, the root itself is
            // selected instead.
            if (isDelete && objectType == ObjectType.AlarmGroup)
            {
                var alarmExplorerItem = _children.FirstOrDefault();
                ExplorerItemBase alarmGroupExplorerItem = null;

                if (alarmExplorerItem != null && alarmExplorerItem.Children.Count > 1)
                {
                    alarmGroupExplorerItem = alarmExplorerItem.Children.ElementAtOrDefault(alarmGroupIndex);
                }
                else if (alarmExplorerItem != null)
                {
                    alarmGroupExplorerItem = alarmExplorerItem;
                }

                Parent.NavigateToExplorerItemOnObjectModified(alarmGroupExplorerItem);
                return;
            }

            // For adds and alarm changes, the group node is looked up among the root's direct
            // children. Only a group-level call expands it and may navigate to it, depending on
            // ignoreSelection.
            var alarmGroupNode = _children.FirstOrDefault()?.Children.FirstOrDefault(c => c is AlarmGroupExplorerItem alarmGroupExplorerItem && alarmGroupExplorerItem.Id == alarmGroupId);
            if (alarmGroupNode != null)
            {
                if (objectType == ObjectType.AlarmGroup)
                {
                    _children.First().IsExpanded = true;
                    alarmGroupNode.IsExpanded = true;
                    if (!ignoreSelection)
                    {
                        Parent.NavigateToExplorerItemOnObjectModified(alarmGroupNode);
                    }
                }

                if (alarmGroupNode is IDynamicNameExplorerItem dynamicNode)
                {
                    await dynamicNode.UpdateDisplayNameAsync().ConfigureAwait(true);
                }

                (alarmGroupNode as IDynamicNameExplorerItem)?.UpdateDisplayNameAsync();
                // The display names of the group's children are refreshed without being awaited.
                foreach (var child in alarmGroupNode.Children)
                {
                    (child as IDynamicNameExplorerItem)?.UpdateDisplayNameAsync();
                }
            }
        }
    }
}
