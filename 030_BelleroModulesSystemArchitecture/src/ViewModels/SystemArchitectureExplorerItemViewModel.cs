/*
 * Builds and maintains a device tree for the project explorer: a single target node, under which
 * sit a driver folder node (one child per stored driver) and an accessory node. The constructor
 * resolves services and adds the target node, and LoadData then fills in the folder and accessory
 * nodes from the driver service. OnObjectModifiedAsync keeps the tree current by sending add,
 * delete and property changes to handlers chosen by object type. Mediator messages add a driver
 * with one equipment through the undo stack. Selected nodes become property objects for the
 * inspector, and patch parameters become undo commands for drivers, equipment and the target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using Bellero.Modules.SystemArchitecture.Common;
using Bellero.Modules.SystemArchitecture.Helpers;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.Models;
using Bellero.Modules.SystemArchitecture.Undo;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Description = System.ComponentModel.DescriptionAttribute;
using Domain.Core.AccessoryManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Domain.Core.ValidationSystem;
using Bellero.Shared;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// The target node is the first entry of _children, and LoadData adds the driver folder as the
    /// target's first child. UpdateDriverOnDelete and UpdateOnPropertyChangeAsync reach the folder
    /// by position (first root child, then its first child), and UpdateOnAdd and LoadData use
    /// _children[0]. Any change to the tree layout must keep these two positions.
    /// </summary>
    public class SystemArchitectureExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, ISystemArchitectureMediatorComponent, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Root list returned by Children. It holds only the target node, which the constructor
        /// adds and ClearData removes.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IDriverService _driverService;
        private readonly IAccessoryService _accessoryService;
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// Built once in the constructor from the project id current at that moment. The driver,
        /// accessory, device-info and resource-provider services are all scoped to it. The
        /// StoreInfo property, by contrast, is read from the parent each time.
        /// </summary>
        private readonly StoreInfo _storeInfo;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Created in the constructor and read back from _children in LoadData. Navigation matching
        /// and target renaming both go through it.
        /// </summary>
        private TargetExplorerItem _targetExplorerItem;
        /// <summary>
        /// Stays null until LoadData runs. Delete handling, driver-count refresh, equipment-count
        /// refresh and driver navigation all dereference it, so these need LoadData to have run
        /// first.
        /// </summary>
        private DriverFolderExplorerItem _parentDriverExplorerItem;
        /// <summary>
        /// Set in LoadData. UpdateAccessoryOnAdd uses it to show the affected accessory and refresh
        /// the count.
        /// </summary>
        private AccessoryExplorerItem _parentAccessoryExplorerItem;
        private readonly IApplicationService _applicationService;
        private readonly IAppEnvService _appEnvService;
        private readonly IDeviceInfo _deviceInfo;

        /// <summary>
        /// Resolves every dependency up front. Each service the class stores is null-checked and
        /// throws InvalidOperation naming that service, so a missing service stops construction
        /// instead of failing later.
        /// </summary>
        public SystemArchitectureExplorerItemViewModel(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _applicationService = uiServiceProvider.Resolve<IApplicationService>();
            // Resolved through the domain service provider and handed to every DriverExplorerItem
            // this class creates.
            _appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            _children = new ObservableCollection<ExplorerItemBase>();
            RegisterMediator();
            _propertyObjectFactory = _serviceClientFactory.GetInstance<IPropertyObjectFactory>();
            if (_propertyObjectFactory == null)
                throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.", null);

            // When no project is current, the store id falls back to the empty GUID instead of
            // null, because StoreId is not nullable.
            _storeInfo = new StoreInfo { StoreId = _serviceClientFactory.GetInstance<IAppEnvService>().CurrentProjectId ?? Guid.Empty };
            _messageDialogService = uiServiceProvider.Resolve<IApplicationService>()?.MessageDialogService;
            if (_messageDialogService == null)
                throw Exceptions.InvalidOperation("MessageDialogService is not initialized.", null);

            // The driver, accessory and device-info lookups pass _storeInfo, which scopes them to
            // the project store. The target service and the event manager are requested without
            // it.
            _driverService = _serviceClientFactory.GetInstance<IDriverService>(_storeInfo);
            if (_driverService == null)
                throw Exceptions.InvalidOperation("DriverService is not initialized.", null);

            _accessoryService = _serviceClientFactory.GetInstance<IAccessoryService>(_storeInfo);
            if (_accessoryService == null)
                throw Exceptions.InvalidOperation("AccessoryService is not initialized.", null);

            var eventManager = _serviceClientFactory.GetInstance<IEventManager>();
            if (eventManager == null)
                throw Exceptions.InvalidOperation("EventManager is not initialized.", null);

            _targetService = _serviceClientFactory.GetInstance<ITargetService>();
            if (_targetService == null)
                throw Exceptions.InvalidOperation("TargetService is not initialized.", null);

            _deviceInfo = _serviceClientFactory.GetInstance<IDeviceInfo>(_storeInfo);
            if (_deviceInfo == null)
                throw Exceptions.InvalidOperation("DeviceInfo is not initialized.", null);

            // The target node starts with no children. LoadData later attaches the driver folder
            // and the accessory node beneath it.
            _targetExplorerItem = new TargetExplorerItem(_serviceClientFactory, this, this);
            _children.Add(_targetExplorerItem);
        }

        private void RegisterMediator()
        {
            // Registration lets the mediator deliver messages to
            // SystemArchitectureMessageFromMediator. ClearData reverses it.
            SystemArchitectureMediator.RegisterAsMediatorComponent(this);
        }

        public override string DisplayName
        {
            get { return LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "DEVICES"); }
        }

        public override string IconName
        {
            get { return "SystemConfiguration"; }
        }

        public override IList<ExplorerItemBase> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Evaluates to null when the parent is not an IProjectExplorerViewModelManager.
        /// </summary>
        public override Domain.Core.Common.StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        /// <summary>
        /// This value is used to order the explorers in the project tab
        /// </summary>
        public int OrderId
        {
            // Reads app settings again on every access and does not cache the value.
            get { return GetOrderId(); }
        }

        /// <summary>
        /// Called when the project closes. Unregistering first stops mediator messages from adding
        /// drivers to a tree that is being cleared.
        /// </summary>
        public void ClearData()
        {
            SystemArchitectureMediator.UnRegisterAsMediatorComponent(this);
            _children.Clear();
        }

        /// <summary>
        /// Acts only when the message equals the string name of AddDriver. A null message, or any
        /// other message, is ignored.
        /// </summary>
        public async void SystemArchitectureMessageFromMediator(object message, string driverInternalName,
            string equipmentInternalName, Dictionary<string, object> data, string displayName)
        {
            if (message?.Equals(SystemArchitectureMessage.AddDriver.ToString()) == true)
                await AddDriverAsync(driverInternalName, equipmentInternalName, data, displayName).ConfigureAwait(true);
        }

        private static int GetOrderId()
        {
            return ConfigurationManager.AppSettings["SAVUniverseOrder"].TryParseToInt32OrDefault();
        }

        /// <summary>
        /// For drivers, the answer is true only when every id is stored: the number of matching
        /// drivers must equal ids.Count. With ids [a, b] and only a stored, the count is 1, not 2,
        /// so the result is false. A repeated id such as [a, a] also gives false, because it
        /// matches 1 driver against a count of 2. An empty list returns false without a query.
        /// Target always counts as existing, and every other type does not.
        /// </summary>
        protected override async Task<bool> DoesObjectsExistOverrideAsync([NotNull] ObjectType objectType, [NotNull] IList<Guid> ids)
        {
            if (objectType == ObjectType.Driver)
            {
                if (!ids.Any())
                    return false;

                return await _driverService.GetCountAsync<Driver>(x => ids.Contains(x.UniqueId)).ConfigureAwait(true) == ids.Count;
            }

            return objectType == ObjectType.Target;
        }

        /// <summary>
        /// Multi-selection is allowed only among driver nodes. Both the candidate and the current
        /// first selection must be DriverExplorerItem, in addition to the base rules.
        /// </summary>
        public override bool CanMultiSelect(ExplorerItemBase explorerItem)
        {
            return base.CanMultiSelect(explorerItem) &&
                   explorerItem is DriverExplorerItem &&
                   Parent.SelectedItems.FirstOrDefault() is DriverExplorerItem;
        }

        /// <summary>
        /// Maps a node to the view it opens. Only a driver node adds an object to navigate to,
        /// namely its selected driver. Any node not listed yields null.
        /// </summary>
        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            return explorerItem switch
            {
                DriverFolderExplorerItem => GetNavigateToViewInfo(ViewKeys.AllDriverExplorer),
                DriverExplorerItem driverExplorerItem => GetNavigateToViewInfo(ViewKeys.DriverExplorer, driverExplorerItem.SelectedDriver),
                AccessoryExplorerItem => GetNavigateToViewInfo(ViewKeys.AccessoryExplorer),
                TargetExplorerItem => GetNavigateToViewInfo(ViewKeys.TargetExplorer),
                _ => null
            };
        }

        /// <summary>
        /// With a driver, the arguments carry its type, subtype and id, so the matching side can
        /// find the node again. Without one, only the view key is set.
        /// </summary>
        public static NavigateToViewEventArgs GetNavigateToViewInfo([NotNull] string viewKey, Driver driver = null)
        {
            var eventArgs = new NavigateToViewEventArgs(viewKey);
            if (driver is not null)
            {
                eventArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier(driver.Type, driver.SubType, driver.UniqueId));
            }

            return eventArgs;
        }

        /// <summary>
        /// Reverse of CreateNavigationEventArgsOverride. View keys are compared as literal strings,
        /// and each editor key resolves to the same node as its explorer key. An unknown key
        /// returns an empty list.
        /// </summary>
        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride([NotNull] NavigateToViewEventArgs arg)
        {
            if (arg is null)
                throw new ArgumentNullException(nameof(arg));

            IList<ExplorerItemBase> matchingItems = new List<ExplorerItemBase>();

            switch (arg.ViewKey)
            {
                case "TargetExplorer":
                    matchingItems.Add(_targetExplorerItem);
                    break;
                case "AllDriverExplorer":
                case "AllDriverEditor":
                    matchingItems.Add(_parentDriverExplorerItem);
                    break;
                case "AccessoryExplorer":
                case "AccessoryEditor":
                    // Accessory nodes are looked up among the target's children, not through
                    // _parentAccessoryExplorerItem.
                    matchingItems.AddRange(_targetExplorerItem.Children.OfType<AccessoryExplorerItem>());
                    break;
                case "DriverExplorer":
                case "DriverEditor":
                    {
                        // An equipment entry resolves to its parent driver through the first
                        // ParentIds entry. Navigating to equipment E with ParentIds [D] therefore
                        // selects driver node D. First() throws if an equipment entry has no
                        // parent ids.
                        var driverIds = arg.ObjectsToNavigate
                        .Where(x => x.ObjectType is ObjectType.Driver or ObjectType.Equipment)
                        .Select(x => x.ObjectType == ObjectType.Driver ? x.UniqueId : x.ParentIds.First()).ToList();
                        matchingItems.AddRange(_parentDriverExplorerItem.Children.OfType<DriverExplorerItem>().Where(x => driverIds.Contains(x.SelectedDriver.UniqueId)));
                        break;
                    }
                default:
                    return Task.FromResult(matchingItems);
            }

            return Task.FromResult(matchingItems);
        }

        /// <summary>
        /// Does nothing when there is no target node. The folder is added before the accessory
        /// node, which makes it the target's first child, as the index-based lookups require. Each
        /// node's count is refreshed before the node joins the tree.
        /// </summary>
        public override async Task LoadData()
        {
            _targetExplorerItem = _children.OfType<TargetExplorerItem>().FirstOrDefault();
            if (_targetExplorerItem != null)
            {
                _parentDriverExplorerItem = new DriverFolderExplorerItem(this, this, _driverService);
                await _parentDriverExplorerItem.UpdateDriverCountAsync().ConfigureAwait(true);
                _targetExplorerItem.Children.Add(_parentDriverExplorerItem);

                // Populate parent accessory explorer item
                _parentAccessoryExplorerItem = new AccessoryExplorerItem(UiServiceProvider, this, this);
                await _parentAccessoryExplorerItem.UpdateCountAsync().ConfigureAwait(true);
                _targetExplorerItem.Children.Add(_parentAccessoryExplorerItem);

                // All drivers are fetched in one call, and one expanded driver node is then built
                // per driver.
                var drivers = await _driverService.GetByFilterAsync<Driver>().ToListAsync().ConfigureAwait(true);
                foreach (var driver in drivers)
                {
                    // This lookup finds the same folder that was just stored in
                    // _parentDriverExplorerItem, because it is the only DriverFolderExplorerItem
                    // under the target.
                    var driverFolderExplorerItem =
                        _children[0].Children.OfType<DriverFolderExplorerItem>().FirstOrDefault();
                    // Populate the child driver explorer item
                    var driverExplorerItem = new DriverExplorerItem(_driverService, driver, this,
                        _parentDriverExplorerItem, _appEnvService, _deviceInfo)
                    {
                        IsExpanded = true,
                    };

                    driverFolderExplorerItem?.Children.Add(driverExplorerItem);
                    // The equipment count is filled in after the node is attached, so it updates
                    // on a node that is already visible.
                    await driverExplorerItem.UpdateEquipmentCountAsync().ConfigureAwait(true);
                }
            }
        }

        #region Paste
        /// <summary>
        /// Copies the parent's composition key into a static property. That value is shared by
        /// every instance, so the last one loaded wins.
        /// </summary>
        public override Task AfterLoad()
        {
            SystemArchitectureScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }
        #endregion

        #region Delete

        // Driver & Eqipment Instance deletion are allowed
        public override bool CanDelete()
        {
            // Only the first selected item is checked. A mixed selection is accepted here, and
            // Delete filters out the nodes that are not drivers.
            return Parent.SelectedItems.FirstOrDefault() is DriverExplorerItem;
        }

        // Deleting a Driver Explorer item that has Equipment Instances.
        // This functionality will delete the whole sub nodes
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (undoableAction != UndoableAction.CommandTriggeredDirectly)
            {
                var eventArgs = MessageDialogHelper.ShowDeleteConfirmationDialog(_applicationService.MessageDialogService,
                    "MSG_CONFIRMATION_LABEL", "MSG_DELETE_LABEL", "Bellero.Main.Localization");
                if (!eventArgs.CanExecute)
                    return;
            }
            var items = new Collection<Guid>();
            string displayName = null;
            // Collects the ids of all selected driver nodes. displayName ends up as the name of
            // the last one, so selecting A then B labels the command with B.
            foreach (var item in Parent.SelectedItems)
            {
                if (item is DriverExplorerItem driverExplorerItem)
                {
                    var driver = driverExplorerItem.ToModel();
                    items.Add(driver.UniqueId);
                    displayName = driver.Name;
                }
            }

            // Nothing is pushed when the selection contains no driver nodes. The command receives
            // backup data for the ids so that it can be undone. The tree itself is not changed
            // here: nodes are removed by UpdateDriverOnDelete when a driver delete change arrives.
            if (items.Count > 0)
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(
                    new DriverDeleteCommand("DriverExplorer", _driverService, new DriverEquipmentBackupData(_driverService, items, ObjectType.Driver), displayName, undoableAction)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Removes deleted driver nodes and chooses the next selection: first the node after the
        /// last deleted one, then the last remaining node, then the folder itself. With [A, B, C,
        /// D] and B and C deleted, the last index is 2, so D is selected. With C and D deleted,
        /// index 4 is not below 4, so B, the last remaining node, is selected. When all are
        /// deleted, the folder is selected.
        /// </summary>
        private void UpdateDriverOnDelete(IReadOnlyCollection<ChangeInfo> deleteChanges)
        {
            var deletedDrivers = deleteChanges.Where(x => x.ObjectType == ObjectType.Driver).Select(x => x.ObjectId).ToHashSet();

            if (!deletedDrivers.Any())
                return;

            var driverFolderExplorerItem = _children?.FirstOrDefault()?.Children?.FirstOrDefault();
            if (driverFolderExplorerItem is null)
                return;

            ExplorerItemBase explorerItemToSelect = null;
            // The index is measured before removal, so the node that follows is captured while it
            // still sits in the list.
            var lastIndexOfDeleteItem = driverFolderExplorerItem.Children.Where(explorerItem => IsDeletedDriver(explorerItem, deletedDrivers)).Max(x => driverFolderExplorerItem.Children.IndexOf(x));
            if (lastIndexOfDeleteItem + 1 < driverFolderExplorerItem.Children.Count)
            {
                explorerItemToSelect = driverFolderExplorerItem.Children[lastIndexOfDeleteItem + 1];
            }

            driverFolderExplorerItem.Children.RemoveAll(explorerItem => IsDeletedDriver(explorerItem, deletedDrivers));
            explorerItemToSelect ??= driverFolderExplorerItem.Children.LastOrDefault() ?? driverFolderExplorerItem;
            Parent.NavigateToExplorerItemOnObjectModified(explorerItemToSelect);
        }

        /// <summary>
        /// Also receives delete changes from ProcessAccessoryChanges. When the lookup yields null,
        /// only the count is refreshed. When the accessory is found, it becomes the accessory
        /// node's selection first.
        /// </summary>
        private async Task UpdateAccessoryOnAdd(IReadOnlyCollection<ChangeInfo> addOrDeleteChanges)
        {
            foreach (var changeInfo in addOrDeleteChanges)
            {
                if (changeInfo.ObjectType == ObjectType.Accessory)
                {
                    var accessory = await _accessoryService.GetByIdAsync<Accessory>(changeInfo.ObjectId).ConfigureAwait(true);
                    if (accessory is not null)
                        _parentAccessoryExplorerItem.UpdateSelectedAccessory(accessory);
                    await _parentAccessoryExplorerItem.UpdateCountAsync().ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Matches any system-architecture node whose model id is in the deleted set. A node with
        /// an empty id never matches.
        /// </summary>
        private static bool IsDeletedDriver(ExplorerItemBase explorerItem, HashSet<Guid> deletedDrivers)
        {
            if (explorerItem is ISystemArchitectureExplorerItem driverExplorerItem)
            {
                var id = driverExplorerItem.ToModel().UniqueId;
                return id != Guid.Empty && deletedDrivers.Contains(id);
            }

            return false;
        }
        #endregion

        #region Copy/Paste (Not Allowed, Hence blank methods kept)
        /// <summary>
        /// Cut, copy and paste are switched off for this tree, so each member below either refuses
        /// or does nothing.
        /// </summary>
        public override bool CanCut()
        {
            return false;
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // Copy yields a null backup, because copying is switched off.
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
        #endregion

        /// <summary>
        /// Only system-architecture nodes are forwarded to the mediator. Any other node changes
        /// nothing here.
        /// </summary>
        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
            if (explorerItem is ISystemArchitectureExplorerItem systemArchitectureExplorerItem)
            {
                SystemArchitectureMediator.Send(this, systemArchitectureExplorerItem);
                return;
            }
        }

        #region Undo Helpers

        /// <summary>
        /// Returning null means no command is created. A Name change is rejected when validation
        /// reports any problem, or when the stored driver already has that exact name, so renaming
        /// to the current name is a no-op. Other properties go straight to a single-patch command.
        /// </summary>
        private async Task<DriverUpdateByPatchCommand> CreateDriverUpdateByPatchCommandAsync(PropertyObject model, PropertyValueChangedEventArgs e)
        {
            // Check is Exists
            if (e.PropertyName == nameof(Driver.Name))
            {
                //Validate that the Driver name is not empty and not containing invalid character
                var name = e.NewValue.ConvertToString();
                if (NameValidationHelper.ValidateName(ObjectType.Driver, name).Any())
                    return null;

                // The query filters by this driver's own id, so it finds a row only when the name
                // would not change.
                if ((await _driverService.GetNamesAndIdsAsync<Driver>(x => x.UniqueId == model.UniqueId && x.Name == name).ToListAsync().ConfigureAwait(true)).Any())
                    return null;
            }

            return new DriverUpdateByPatchCommand("DriverExplorer", model.Name, model.UniqueId, e.PropertyName, _driverService, GetPatchFactory(),
                new List<PatchInfo> { PatchInfo.Create(model, e.PropertyName, e.NewValue) });
        }

        /// <summary>
        /// Same rules as the driver version, applied to equipment and labelled with the editor view
        /// key. The equipment model is passed whole instead of as a name and id.
        /// </summary>
        private async Task<EquipmentUpdateByPatchCommand> CreateEquipmentUpdateByPatchCommandAsync(Equipment model, PropertyValueChangedEventArgs e)
        {
            // check IsExists            
            if (e.PropertyName == nameof(Equipment.Name))
            {
                //Validate that the Equipment name is not empty and not containing invalid character
                var name = e.NewValue.ConvertToString();

                if (NameValidationHelper.ValidateName(ObjectType.Equipment, name).Any())
                    return null;

                if ((await _driverService.GetNamesAndIdsAsync<Equipment>(x => x.UniqueId == model.UniqueId && x.Name == name).ToListAsync().ConfigureAwait(true)).Any())
                    return null;
            }

            return new EquipmentUpdateByPatchCommand("DriverEditor", model, e.PropertyName, _driverService, GetPatchFactory(),
                         new List<PatchInfo> { PatchInfo.Create(model, e.PropertyName, e.NewValue) });
        }

        private IResourceProviderService GetResourceProviderService()
        {
            // Fetched again on every call, scoped to the store built in the constructor.
            return _serviceClientFactory.GetInstance<IResourceProviderFactory>().GetProvider(_storeInfo);
        }
        #endregion

        #region ApplyPatch

        /// <summary>
        /// Only the first object in Objects is used. A count increase adds list items, and any
        /// other count change goes to removal, including equal counts. OldCount 2 with NewCount 3
        /// adds. 3 with 3 and 3 with 1 both go to the remove path. An unknown parameter type yields
        /// no command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync([NotNull] ApplyPatchParamsBase patchParams)
        {
            if (patchParams is null)
                throw new ArgumentNullException(nameof(patchParams));

            var propertyObject = patchParams.Objects[0];
            var propertyName = patchParams.PropertyFullName;
            switch (patchParams)
            {
                case ApplyPatchParams applyPatchParams:
                    // The new value is looked up by the object's id, because the parameters can
                    // hold values for several objects.
                    return SetValueAsync(propertyObject, propertyName, applyPatchParams.GetValue(propertyObject.UniqueId));
                case ApplyListCountPatchParams applyListCountPatchParams:
                    {
                        var undoCommand = applyListCountPatchParams.NewCount > applyListCountPatchParams.OldCount
                            ? AddListPropertyItem(propertyObject, propertyName, applyListCountPatchParams.OldCount, applyListCountPatchParams.NewCount)
                            : RemoveListPropertyItem(propertyObject, propertyName, applyListCountPatchParams.OldCount, applyListCountPatchParams.NewCount);
                        return Task.FromResult(undoCommand);
                    }
                case RemoveListItemPatchParams removeListItemPatchParams:
                    return Task.FromResult(RemoveListPropertyItemAt(propertyObject, propertyName, removeListItemPatchParams.Index));
                default:
                    return Task.FromResult<UndoCommand>(null);
            }
        }

        /// <summary>
        /// The old value is passed as null, since only the new value matters to the commands built
        /// here. Driver and equipment go through the local name checks, the target goes through the
        /// shared helper, and any other type yields null.
        /// </summary>
        private async Task<UndoCommand> SetValueAsync(PropertyObject propertyObject, string propertyFullName, object value)
        {
            return propertyObject switch
            {
                Driver _ => await CreateDriverUpdateByPatchCommandAsync(propertyObject, new PropertyValueChangedEventArgs(propertyFullName, null, value))
                .ConfigureAwait(true),
                Equipment equipment => await CreateEquipmentUpdateByPatchCommandAsync(equipment, new PropertyValueChangedEventArgs(propertyFullName, null, value))
                .ConfigureAwait(true),
                Target _ => TargetViewModelHelper.CreateTargetUpdateByPatchCommandAsync(propertyObject, propertyFullName, value, _targetService, GetResourceProviderService(),
                GetPatchFactory(), _serviceClientFactory),
                _ => null
            };
        }

        /// <summary>
        /// List growth is always delegated to the target helper, whatever kind of property object
        /// this is.
        /// </summary>
        private UndoCommand AddListPropertyItem(PropertyObject propertyObject, string listPropertyFullName, int oldCount, int newCount)
        {
            return TargetViewModelHelper.AddItem(propertyObject, listPropertyFullName, oldCount, newCount,
                    _targetService, GetPatchFactory(), GetResourceProviderService());
        }

        private UndoCommand RemoveListPropertyItem(PropertyObject propertyObject, string listPropertyFullName, int oldCount, int newCount)
        {
            return TargetViewModelHelper.RemoveItem(propertyObject, listPropertyFullName, oldCount, newCount, _targetService, GetPatchFactory(),
                GetResourceProviderService());
        }

        /// <summary>
        /// Removing an issuer or trusted certificate is refused when it would leave fewer
        /// certificates than CRLs in the same group. Every other list removal is passed to the
        /// helper.
        /// </summary>
        private UndoCommand RemoveListPropertyItemAt(PropertyObject propertyObject, string listPropertyFullName, int index)
        {
            if (listPropertyFullName == "OPCSettings.SecurityPolicy.IssuersCertificates.NoOfCertification" &&
                IsInvalidCertificateCount(propertyObject, "OPCSettings.SecurityPolicy.IssuersCertificates.NoOfCertification", "OPCSettings.SecurityPolicy.IssuersCertificates.NoOfCrl"))
            {
                return null;
            }

            if (listPropertyFullName == "OPCSettings.SecurityPolicy.TrustedCertificates.NoOfCertification" &&
                IsInvalidCertificateCount(propertyObject, "OPCSettings.SecurityPolicy.TrustedCertificates.NoOfCertification", "OPCSettings.SecurityPolicy.TrustedCertificates.NoOfCrl"))
            {
                return null;
            }
            return TargetViewModelHelper.RemoveAt(propertyObject, listPropertyFullName, index, _targetService, GetPatchFactory(), GetResourceProviderService());
        }

        /// <summary>
        /// Removal is blocked when the certificate count minus one drops below the CRL count. With
        /// 2 certificates and 2 CRLs, 1 &lt; 2, so the user is notified and true is returned. With
        /// 3 and 2, 2 &lt; 2 is false. When either property is missing, the lifted comparison is
        /// false and removal is allowed. The direct cast throws if a property exists but is not a
        /// list.
        /// </summary>
        private bool IsInvalidCertificateCount(PropertyObject propertyObject, string listPropertyFullName, string listPropertyCrlName)
        {
            var certificateCount = ((IListProperty)propertyObject.GetProperty(listPropertyFullName))?.Count;
            var crlCount = ((IListProperty)propertyObject.GetProperty(listPropertyCrlName))?.Count;

            if (certificateCount - 1 < crlCount)
            {
                _applicationService.StatusNotificationService.ShowNotification("INFO_MESSAGE_MISMATCH_CERTIFICATE_COUNT");
                return true;
            }

            return false;
        }

        private IPatchFactory GetPatchFactory()
        {
            return _serviceClientFactory.GetInstance<IPatchFactory>();
        }
        #endregion

        #region Get Property Objects
        /// <summary>
        /// The null check sits outside the async core, so the argument exception is thrown at the
        /// call and not stored in the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo is null)
                throw new ArgumentNullException(nameof(objectInfo));

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Groups requests by type and fetches each type in one batch. A target request ignores its
        /// ids and adds the current target once. Unlisted types are skipped, so the result can be
        /// shorter than the input.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();
            foreach (var grp in objectInfo.GroupBy(o => o.Type))
            {
                var objectIds = grp.Select(g => g.UniqueId).ToList();
                switch (grp.Key)
                {
                    case ObjectType.Equipment:
                        await propertyObjects.AddRangeAsync(_driverService.GetByIdsAsync<Equipment>(objectIds, null, cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.Driver:
                        await propertyObjects.AddRangeAsync(_driverService.GetByIdsAsync<Driver>(objectIds, null, cancellationToken)).ConfigureAwait(true);
                        break;
                    case ObjectType.Target:
                        propertyObjects.Add(await _targetService.GetCurrentTargetAsync().ConfigureAwait(true));
                        break;
                    default:
                        break;
                }
            }

            return propertyObjects;
        }

        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            var selectedObjectArgs = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            // The data path is read on every call, even when the first object is not a driver.
            var belleRoDataPath = _serviceClientFactory.GetInstance<IAppEnvService>().BelleRoDataPath;
            // Only a driver as the first selected object gets driver-specific names. For module
            // "X" they are read from <BelleRoDataPath>\IOManager\Drivers\X.
            if (selectedObjectArgs.SelectedObjects?.FirstOrDefault() is Driver driver)
            {
                //This is done to manually provide the driver custom resource location for driver specific properties of Driver/Equipment
                var filePath = Path.Combine(belleRoDataPath, "IOManager", "Drivers", driver.ModuleName);
                selectedObjectArgs.PropertyDisplayOptions.PropertyNameLocalizationTextProvider = new DriverCustomLocalizationTextProvider(filePath);
            }

            // Hides the description property for every selection, not only for drivers.
            selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
            return selectedObjectArgs;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<SystemArchitecturePropertyEditorProvider>();
        }

        /// <summary>
        /// Handlers run in priority order, and the first matching one returns: accessory,
        /// application settings, target property change, driver delete. Otherwise driver add and
        /// property changes are handled, and control falls through to the equipment step. An event
        /// with Driver and Equipment add changes therefore adds driver nodes and then refreshes
        /// equipment counts. A driver delete returns early, so its equipment changes are skipped.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs?.ObjectTypes is null)
            {
                return;
            }

            if (objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Accessory))
            {
                await ProcessAccessoryChanges(objectModifiedEventArgs);
                return;
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.ApplicationSettings))
            {
                ProcessApplicationLimits();
                return;
            }

            // A target change is acted on only when it includes property changes, and it only
            // refreshes the target name.
            if (objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Target) &&
                objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.PropertyChanged) is not null)
            {
                await UpdateTargetExplorerItem().ConfigureAwait(true);
                return;
            }

            if (objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Driver))
            {
                var deleteChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete);
                if (deleteChanges is not null)
                {
                    UpdateDriverOnDelete(deleteChanges);
                    await _parentDriverExplorerItem.UpdateDriverCountAsync().ConfigureAwait(true);
                    return;
                }

                await ProcessDriverAddOrPropertyChanges(objectModifiedEventArgs);
            }

            // Continues only when Equipment is among the types; otherwise nothing more needs
            // updating.
            if (objectModifiedEventArgs.ObjectTypes.All(x => x != ObjectType.Equipment))
                return;

            UpdateBasedOnDriverIds(objectModifiedEventArgs);
        }

        private static void ProcessApplicationLimits()
        {
            // A settings change re-reads the selection only while the target is selected, so the
            // inspector shows the new limits.
            PropertyObject selectedObject = AppContextProvider.CurrentContext.SelectionContext.GetSelectedObject();
            if (selectedObject?.Type == ObjectType.Target)
            {
                AppContextProvider.SelectionContext.RefreshSelection();
            }
        }

        private async Task ProcessAccessoryChanges(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Add changes win. Delete changes are used only when there are no add changes.
            var accessoryChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Add) ?? objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete);
            if (accessoryChanges is not null)
            {
                await UpdateAccessoryOnAdd(accessoryChanges).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Nodes are added first, so a property change in the same event can find the new node.
        /// DriverPropertyChanged and PropertyChanged entries are merged, and either list may be
        /// absent.
        /// </summary>
        private async Task ProcessDriverAddOrPropertyChanges(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            var addChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Add);
            if (addChanges is not null)
            {
                // Update count on the refresh object while add and delete
                await UpdateOnAdd(addChanges).ConfigureAwait(true);
            }

            IEnumerable<ChangeInfo> propertyChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.DriverPropertyChanged);
            var changeInfos = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.PropertyChanged);
            if (changeInfos is not null)
            {
                propertyChanges = propertyChanges is null ? changeInfos : propertyChanges.Concat(changeInfos);
            }

            if (propertyChanges is not null)
            {
                // Update DisplayName on Property Change
                await UpdateOnPropertyChangeAsync(propertyChanges).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Deletions take priority. Counts are refreshed for the parent drivers of deleted
        /// equipment, and only when there are none does it fall back to the parents of added
        /// equipment. An empty set from additions still reaches UpdateEquipmentCount, which then
        /// changes nothing.
        /// </summary>
        private void UpdateBasedOnDriverIds(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Set Driver Count based on AddedIds/RemovedIds of Equipment ObjectType
            var deletedChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete);
            var driverIds = deletedChanges?.Where(x => x.ObjectType == ObjectType.Equipment).SelectMany(x => x.ParentIds).ToHashSet();
            if (driverIds?.Count > 0)
            {
                UpdateEquipmentCount(driverIds);
                return;
            }

            var equipmentAddedChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Add);
            driverIds = equipmentAddedChanges?.Where(x => x.ObjectType == ObjectType.Equipment).SelectMany(x => x.ParentIds).ToHashSet();
            if (driverIds is not null)
            {
                UpdateEquipmentCount(driverIds);
            }
        }

        private async Task UpdateTargetExplorerItem()
        {
            await _targetExplorerItem.UpdateTargetName().ConfigureAwait(true);
        }

        /// <summary>
        /// Refreshes the count on each driver node whose driver id is in the set. Ids with no node
        /// are ignored.
        /// </summary>
        private void UpdateEquipmentCount(ICollection<Guid> driverIds)
        {
            foreach (var driverExplorerItem in _parentDriverExplorerItem.Children.OfType<DriverExplorerItem>().Where(x => driverIds.Contains(x.SelectedDriver.UniqueId)))
            {
                driverExplorerItem.UpdateEquipmentCountAsync();
            }
        }

        /// <summary>
        /// For each changed driver id, the driver is fetched again and pushed into its node, so the
        /// display name follows the stored value. Non-driver changes are ignored, and the folder is
        /// found as the target's first child. The fetch still runs when no node matches; the node
        /// update is skipped.
        /// </summary>
        private async Task UpdateOnPropertyChangeAsync(IEnumerable<ChangeInfo> changeInfos)
        {
            // Get all Driver Ids
            var driverIds = changeInfos.Where(item => item.ObjectType == ObjectType.Driver).Select(driverItem => driverItem.ObjectId);
            var driverExplorerItem = _children.OfType<TargetExplorerItem>().FirstOrDefault()?.Children?.FirstOrDefault();
            if (driverExplorerItem?.Children is not null)
            {
                foreach (var id in driverIds)
                {
                    var item = driverExplorerItem.Children.OfType<DriverExplorerItem>().FirstOrDefault(explorerItem => explorerItem.ToModel().UniqueId == id);
                    var driver = await _driverService.GetByIdAsync<Driver>(id).ConfigureAwait(true);
                    item?.UpdateSelectedDriver(driver);
                }
            }
        }

        /// <summary>
        /// Builds one expanded node per added driver, counts its equipment and appends it. It then
        /// expands the folder, refreshes the folder count and navigates to the last node built.
        /// Adding D1 and D2 navigates to D2, following the order the service returns.
        /// </summary>
        private async Task UpdateOnAdd(IReadOnlyCollection<ChangeInfo> addChanges)
        {
            var addedDriverIds = addChanges.Where(x => x.ObjectType == ObjectType.Driver).Select(x => x.ObjectId).ToHashSet();

            if (addedDriverIds.Any())
            {
                ExplorerItemBase driverExplorerItem = null;
                var addedDrivers = await _driverService.GetByIdsAsync<Driver>(addedDriverIds).ToListAsync().ConfigureAwait(true);

                foreach (var driver in addedDrivers)
                {
                    // Populate the child driver explorer item
                    var explorerItem = new DriverExplorerItem(_driverService, driver, this,
                        _parentDriverExplorerItem, _appEnvService, _deviceInfo)
                    {
                        IsExpanded = true,
                    };

                    await explorerItem.UpdateEquipmentCountAsync().ConfigureAwait(true);

                    driverExplorerItem = explorerItem;
                    var driverFolderExplorerItem = _children[0].Children.OfType<DriverFolderExplorerItem>().FirstOrDefault();
                    driverFolderExplorerItem?.Children.Add(explorerItem);

                    var driverFolderItem = _children[0].Children.OfType<DriverFolderExplorerItem>().FirstOrDefault();

                    if (driverFolderItem != null)
                        driverFolderItem.IsExpanded = true;
                }

                await _parentDriverExplorerItem.UpdateDriverCountAsync().ConfigureAwait(true);
                Parent.NavigateToExplorerItemOnObjectModified(driverExplorerItem);
            }
        }

        /// <summary>
        /// Creates a driver with a fresh id and exactly one equipment, then pushes both through
        /// ExecuteUndoableCommand, which turns known failures into messages. The tree node appears
        /// later, through UpdateOnAdd, when the add change is reported. data must not be null,
        /// because TryGetValue is called on it directly.
        /// </summary>
        internal async Task AddDriverAsync(string driverInternalName, string equipmentInternalName, Dictionary<string, object> data, string displayName)
        {
            // Create Driver
            var driver = (Driver)_propertyObjectFactory.CreatePropertyObject(ObjectType.Driver, driverInternalName);
            // The catalogue's driver (IOManager/Property[@ID=Driver]) names the driver's folder under IOManager/Drivers.
            driver.ModuleName = driverInternalName;
            driver.UniqueId = Guid.NewGuid();
            // The passed display name is used only when DriverSeries is present and is a
            // DisplayInfo. Otherwise the created object's display name is left as it is.
            if (data.TryGetValue("DriverSeries", out object driverInfo) && driverInfo is DisplayInfo)
            {
                driver.DisplayName = displayName;
            }

            if (data.TryGetValue("SelectedPortList", out object selectedPorts) && selectedPorts != null)
            {
                // Ports are joined with commas, so ["P1", "P2"] becomes "P1,P2". A value that is
                // not a List<string> gives an empty port name.
                var listOfPorts = selectedPorts as List<string> ?? new List<string>();
                var portName = string.Join(",", listOfPorts);
                driver.PortName = portName;
            }

            // Create Equipment Instance
            var equipment = (Equipment)_propertyObjectFactory.CreatePropertyObject(ObjectType.Equipment, equipmentInternalName);
            // Links the equipment to its driver before the two are saved together.
            equipment.ParentId = driver.UniqueId;
            var ipAddressProperty = DriverEquipmentHelper.GetIpAddressProperty(equipment);
            if (ipAddressProperty is not null)
            {
                var ipAddress = PrimitiveValueConverter.ConvertToString(ipAddressProperty.GetValue());
                // Keeps the property's current address when there is one. Otherwise it uses a
                // loopback default and writes that back into the property, so the field and the
                // property agree.
                equipment.IpAddress = !string.IsNullOrEmpty(ipAddress) ? ipAddress : "127.0.0.1";
                equipment.SetValue(ipAddressProperty.FullName, equipment.IpAddress);
            }

            driver.EquipmentInternalName = equipmentInternalName;
            driver.Equipments.Add(equipment);
            // The backup data lists the new driver id, so undo can remove what was added.
            await ExecuteUndoableCommand(new AddDriverWithBackupCommand("DriverExplorer", _driverService,
                new List<Driver> { driver },
                new DriverEquipmentBackupData(_driverService, new List<Guid> { driver.UniqueId }, ObjectType.Driver)))
                .ConfigureAwait(true);
        }
        #region SelectedObject Property

        /// <summary>
        /// Only the first selected item is converted. A driver node is fetched again by id, so the
        /// inspector shows stored values, and the target node yields the current target. Anything
        /// else gives an empty list.
        /// </summary>
        protected override async Task<IList<PropertyObject>> ConvertToPropertyObjects([NotNull] IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems == null)
            {
                throw Exceptions.ArgumentNull(nameof(selectedItems));
            }

            var selectedItem = selectedItems.FirstOrDefault();

            PropertyObject model = selectedItem switch
            {
                DriverExplorerItem explorerItem => await _driverService.GetByIdAsync<Driver>(explorerItem.ToModel().UniqueId)
                .ConfigureAwait(true),
                TargetExplorerItem => await _targetService.GetCurrentTargetAsync().ConfigureAwait(true),
                _ => null
            };

            return model != null ? new List<PropertyObject>(1) { model } : new List<PropertyObject>(0);
        }
        #endregion

        /// <summary>
        /// Pushes a command onto the undo stack and turns four known failures into user feedback.
        /// Unsupported drivers and exceeded limits get dialogs, while invalid ports and too many
        /// drivers get status notifications. Any other exception propagates to the caller.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand command)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            }
            catch (DriverNotSupportedException e)
            {
                SystemArchitectureHelper.ShowDriverNotSupportedMessageDialog(_messageDialogService, e.DriverInternalName);
            }
            catch (ApplicationLimitExceededException e)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(_messageDialogService, e.Key, e.MaxCount, "Bellero.Project.Localization");
            }
            catch (InvalidPortNotSupportedException ex)
            {
                _applicationService.StatusNotificationService.ShowNotification(ex.Key);
            }
            catch (MaxDriverAddedException ex)
            {
                // The notification carries the exception's parameters, so the message can include
                // its values.
                var info = new StatusNotificationInfo(ex.Key) { MessageParameters = ex.Parameters };
                _applicationService.StatusNotificationService.ShowNotification(info);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
