/*
 * Builds and maintains the system architecture universe tree: a root item whose label is bound to
 * the target's name, holding one drivers folder that holds one item per driver. On
 * ProjectCreatedEvent the tree is rebuilt from the driver service's drivers. After that, the
 * driver items change only in the handlers for the service's DriverAddedEvent and
 * DriverRemovedEvent. Add and remove requests (AddDriverEvent, RemoveDriverRequestedFromEditor,
 * Delete) are passed to the driver service. Selection lives in SelectedItems and is announced
 * through DriverChangedEvent, and user additions and removals are pushed as undoable commands onto
 * the module's action stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Extensions;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.SystemArchitecture;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.SystemArchitecture.Constants;
using Bellero.Modules.SystemArchitecture.Events;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.SystemArchitectureUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.BRASANOCore.Interfaces.Internal;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// Class for System Architecture item view model
    /// </summary>
    public class SystemArchitectureUniverseItemViewModel : BindableBase, IUniverseItemViewModel, IUndoable, IDisposable, ISystemArchitectureUniverseItemViewModel, IDelete
    {
        #region Fields
        /// <summary>
        /// Resolved from the IocContainer resource in the constructor, so it stays null when that
        /// resource is absent. It supplies the texts for the message and progress dialogs.
        /// </summary>
        private ILocalizationFactory _localizationFactory;

        /// <summary>
        /// mMessageService is used to show message to user.
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// Service to show/hide application progress bar.
        /// </summary>
        private IProgressService _progressBarService;

        /// <summary>
        /// Its SelectedObjectModels gate the target service message methods, which show a dialog
        /// only when that sequence has items.
        /// </summary>
        private ISelectedObjectViewModel _selectedObject;
        /// <summary>
        /// Drivers folder created by PrepareUniverseDataAsync, and the same object DriverFolder
        /// returns as the root's only child. It is reset to null by Clear and at the start of each
        /// rebuild.
        /// </summary>
        private IUniverseItem driversSystemArchitectureUniverseItem;

        /// <summary>
        /// The container of unity.
        /// </summary>
        private IUnityContainer mContainer;

        /// <summary>
        /// Object of DeviceInfo interface.
        /// </summary>
        private IDeviceInfo mDeviceInfo;

        /// <summary>
        /// Subscription token of drivers added collection.
        /// </summary>
        private IEventSubscriptionToken mDriverAddedSubscriptionToken;
        /// <summary>
        /// Model from the last AddDriverEvent payload. OnDriverAdded falls back to it because the
        /// DriverAddedEvent subscription passes only the event, so additions seen before any
        /// AddDriverEvent return early.
        /// </summary>
        private IDisplayInfo mDriverModel;

        /// <summary>
        /// Subscription token of drivers removed collection.
        /// </summary>
        private IEventSubscriptionToken mDriverRemovedSubscriptionToken;
        /// <summary>
        /// Series from the last AddDriverEvent payload, used the same way as mDriverModel as
        /// OnDriverAdded's fallback series.
        /// </summary>
        private IDisplayInfo mDriverSeries;

        /// <summary>
        /// Service of driver interface.
        /// </summary>
        private IDriverService mDriverService;

        /// <summary>
        /// Object of IEventAggregator interface.
        /// </summary>
        private IEventAggregator mEventAggregator;

        /// <summary>
        /// Collection of module data.
        /// Its usually contain target and driver.
        /// </summary>
        private ObservableCollection<IUniverseItem> mModuleData;

        /// <summary>
        /// Hold all the select items from the universe.
        /// </summary>
        private ObservableCollection<IUniverseItem> mSelectedItems;

        /// <summary>
        /// ITargetService interface of target service
        /// </summary>
        private ITargetService mTargetService;

        /// <summary>
        /// Collection of undo redo.
        /// </summary>
        private IUndoRedoFactory mUndoRedoFactory;

        /// <summary>
        /// Filled by int.TryParse from the SAVUniverseOrder setting. It is 0 when the setting is
        /// missing or not an integer, because TryParse writes 0 on failure.
        /// </summary>
        private int orderId;

        /// <summary>
        /// Gets the service event handler of the target service.
        /// </summary>
        private IServiceEventHandler mServiceEventHandler
        {
            // Read from the target service on every access. When it is null, InitializeEvent skips
            // the four target service subscriptions.
            get { return this.mTargetService.EventHandler; }
        }
        #endregion Fields

        #region Constructor
        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="container">Unity container</param>
        /// <param name="eventAggregator">EventAggregator</param>
        /// <param name="driverService">driverService</param>
        /// <param name="deviceInfo">deviceInfo</param>
        /// <param name="targetService">targetService</param>
        /// <param name="undoRedoFactory">undoRedoFactory</param>
        /// <param name="messageService">Message service</param>
        public SystemArchitectureUniverseItemViewModel(IUnityContainer container, IEventAggregator eventAggregator, IDriverService driverService, IDeviceInfo deviceInfo, ITargetService targetService, IUndoRedoFactory undoRedoFactory, IMessageBoxService messageService)
        {
            this.mEventAggregator = eventAggregator;
            this.mDriverService = driverService;
            this._messageService = messageService;
            this.mTargetService = targetService;
            this.mDeviceInfo = deviceInfo;
            this.mContainer = container;
            this.mUndoRedoFactory = undoRedoFactory;

            // Both collections exist before the subscriptions below, so Target, DriverFolder and
            // ClearAndAddToSelectedItems have collections to read even if an event arrives before
            // a project is created.
            this.mModuleData = new ObservableCollection<IUniverseItem>();
            this.mSelectedItems = new ObservableCollection<IUniverseItem>();

            // Subscribe the events.
            this.SubscribeDriverAddition();
            // Driver service subscriptions start at construction. A DriverAddedEvent raised before
            // ProjectCreatedEvent reaches OnDriverAdded, which returns early while DriverFolder is
            // null.
            this.SubscribeDriverRemove();
            this.InitializeEvent();

            // On failure orderId becomes 0, which OrderID then reports.
            int.TryParse(ConfigurationManager.AppSettings["SAVUniverseOrder"], out this.orderId);
            // These three services come from the container stored as an application resource
            // rather than from the constructor parameters. The null-conditional calls leave all
            // three null if the resource is missing or is not an IUnityContainer.
            var resource = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this._progressBarService = resource?.Resolve<IProgressService>();
            this._localizationFactory = resource?.Resolve<ILocalizationFactory>();
            this._selectedObject = resource?.Resolve<ISelectedObjectViewModel>();
        }
        #endregion Constructor

        #region IDelete Interface implementation

        /// <summary>
        /// Gets the Delete Can Execute state.
        /// </summary>
        public bool CanDelete
        {
            // True only when at least one item is selected and none of the selected items is a
            // Root, Unit or Device item. See CanDeleteItem.
            get { return this.CanDeleteItem(); }
        }

        /// <summary>
        /// Copying and pasting are reported as unavailable; the matching Copy and Paste methods
        /// have empty bodies.
        /// </summary>
        public bool CanCopy
        {
            get { return false; }
        }

        public bool CanPaste
        {
            get { return false; }
        }

        /// <summary>
        /// Gets Driver folder
        /// </summary>
        public IUniverseItem DriverFolder
        {
            get
            {
                // Requires the root to have exactly one child. PrepareUniverseDataAsync builds the
                // root with the drivers folder as its only child, so this returns that folder. It
                // returns null before the first project is created and after Clear.
                if (this.Target != null && this.Target.Children != null && this.Target.Children.Count == 1)
                {
                    return this.Target.Children[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Results Data.
        /// </summary>
        public string Header
        {
            get
            {
                // Read from the localization dictionary on every get. UILocalization_Changed
                // raises PropertyChanged for it so the panel header follows a language change.
                return LocExtension.GetLocalizedValue<string>($"{Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly}DEVICES");
            }
        }

        /// <summary>
        /// Gets the ItemImageSource Data.
        /// </summary>
        public string ItemImageSource
        {
            // Fixed pack URI for the panel icon.
            get { return PackUri.SystemConfigurationIcon; }
        }

        /// <summary>
        /// Gets the ModuleData Data.
        /// </summary>
        public ObservableCollection<IUniverseItem> ModuleData
        {
            get { return this.mModuleData; }
        }

        /// <summary>
        /// Value parsed from the SAVUniverseOrder app setting in the constructor.
        /// </summary>
        public int OrderID
        {
            get { return this.orderId; }
        }

        /// <summary>
        /// Same object as Target: the root item, or null before a project exists and after Clear.
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get { return this.Target; }
        }

        /// <summary>
        /// Most selection code goes through this property, so assigning a new collection changes
        /// what ClearSelectedItems and ClearAndAddToSelectedItems work on. No PropertyChanged is
        /// raised.
        /// </summary>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get
            {
                return this.mSelectedItems;
            }

            set
            {
                this.mSelectedItems = value;
            }
        }

        /// <summary>
        /// Gets SupportsSearch.
        /// </summary>
        public bool SupportsSearch
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the Target.
        /// </summary>
        public IUniverseItem Target
        {
            get
            {
                // The root is the only item PrepareUniverseDataAsync adds to ModuleData. Null when
                // ModuleData was set to null by Clear or is empty.
                if (this.ModuleData != null && this.ModuleData.Count > 0)
                {
                    return this.ModuleData[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the UndoRedoStack
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            // Each access asks the factory for the SystemArchitecture action stack. The commands
            // built in OnDriverAdded and RemoveDrivers are pushed here.
            get { return this.mUndoRedoFactory.GetUndoRedoStack(UndoableModule.SystemArchitecture, UndoRedoStackType.ActionStack); }
        }
        #endregion IDelete Interface implementation

        #region IUniverseItemViewModel Interface implementation
        /// <summary>
        /// Method to check weather can handle universe item.
        /// </summary>
        /// <param name="item">IUniverseItem item</param>
        /// <returns></returns>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            // Only the concrete SystemArchitectureUniverseItem class is claimed. Other
            // ISystemArchitectureUniverseItem implementations return false.
            return item is SystemArchitectureUniverseItem;
        }

        /// <summary>
        /// Method to clear the universe data and its associated item.
        /// </summary>
        public void Clear()
        {
            // Drops the drivers folder reference first, then disposes the selected items and the
            // module items that implement IDisposable.
            this.driversSystemArchitectureUniverseItem = null;
            if (mSelectedItems != null)
            {
                foreach (var selectedItem in mSelectedItems)
                {
                    (selectedItem as IDisposable)?.Dispose();
                }

                // The selection collection is emptied but kept, so SelectedItems stays non-null
                // after a project closes.
                this.mSelectedItems.Clear();
            }

            if (mModuleData != null)
            {
                foreach (var item in mModuleData)
                {
                    (item as IDisposable)?.Dispose();
                }

                // ModuleData is set to null rather than emptied. Target, DriverFolder and
                // RootUniverseItem then return null until PrepareUniverseDataAsync creates a new
                // collection.
                this.mModuleData = null;
            }
        }
        #endregion IUniverseItemViewModel Interface implementation

        /// <summary>
        /// Dispose the propsubscription token.
        /// </summary>
        /// <param name="disposing">From Dispose Method.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Removes only the two driver service subscriptions, whatever the value of disposing;
            // the public Dispose also detaches the locale handler.
            this.UnsubscribeDriverRemove();
            this.UnsubscribeDriverAddition();
        }

        #region Methods

        /// <summary>
        /// Method to add driver
        /// </summary>
        /// <param name="driverSeries">driverSeries</param>
        /// <param name="driverModel">driverModel</param>
        public void OnDriverAdded(DriverAddedEvent driverAddedEvent, IDisplayInfo driverSeries = null, IDisplayInfo driverModel = null)
        {
            // Explicit arguments win. When the subscription calls this with only the event, the
            // series and model stored by the last AddDriverEvent are used.
            var _driverSeries = driverSeries ?? this.mDriverSeries;
            var _driverModel = driverModel ?? this.mDriverModel;

            // Nothing is added while the device info, series, model or drivers folder is missing,
            // for example before a project is created.
            if (mDeviceInfo == null || _driverSeries == null || _driverModel == null || this.DriverFolder == null)
            {
                return;
            }

            // The device info for the series and model supplies the internal driver and equipment
            // names stored on the new item.
            var plcDeviceInfo = mDeviceInfo.GetPlcDeviceInfo(_driverSeries.Name, _driverSeries.DisplayName, _driverModel.Name);
            if (plcDeviceInfo == null)
            {
                return;
            }

            // Item2 of the event args carries the driver's port, which is normalised here: a port
            // such as "ETHERNET2" becomes "Ethernet", while "COM1" is kept as is.
            var portName = this.GetPortName(driverAddedEvent.EventArgs.Item2);//new driver properties info feed back
            var driverId = driverAddedEvent.EventArgs.Item1;
            // The live driver object becomes a source of the label binding set below. It is null
            // if the service holds no driver with this ID.
            var driver = this.mDriverService.Drivers.FirstOrDefault(x => x.ID == driverId);
            // The literal label here is replaced by the multibinding set on the next line. That
            // binding shows series display name, driver name and port, and follows later changes
            // to them.
            var driverItem = new SystemArchitectureUniverseItem($"{_driverSeries.DisplayName}-{_driverModel.DisplayName}({portName})", SystemArchitectureItemType.Driver,
                plcDeviceInfo.DriverInternalName, plcDeviceInfo.EquipmentInternalName, null, portName, driverId)
            { UniverseParent = this.DriverFolder, DriverSeries = _driverSeries, DriverModel = _driverModel };

            this.SetMultibindingforDriverName(_driverSeries, driver, driverItem);
            // The item is added to the folder and then made the only selection, which also
            // publishes DriverChangedEvent with the new item.
            this.DriverFolder.Children.Add(driverItem);
            this.ClearAndAddToSelectedItems(driverItem);

            // Only drivers the user added produce a history entry. Other AddedDriverType values
            // update the tree without touching the undo stack.
            if (driverAddedEvent.DriverType == AddedDriverType.UserAdded)
            {
                UndoableAction action = UndoableAction.New;
                // The dictionary maps each driver ID to itself, the same shape RemoveDrivers
                // builds for a delete command.
                var parameters = new SystemArchitectureUndoableCommandArgs(action, mDriverService, new Dictionary<int, int> { { driverId, driverId } }, mContainer)
                {
                    // Resolved by the name "DevicesViewModel" as object and cast with as, so it is
                    // null when that registration is some other type.
                    IsDrivers = true,
                    DevicesViewModel = this.mContainer.Resolve<object>("DevicesViewModel") as DevicesViewModel,
                    DriverSeries = new List<IDisplayInfo> { _driverSeries },
                    DriverModel = new List<IDisplayInfo> { _driverModel },
                    SystemArchitectureUniverseItemViewModel = this,
                };

                var cmd = new SystemArchitectureUndoableCommand(parameters);
                // DisplayLabel is read after the binding was set, so the description shows the
                // bound label.
                cmd.Description = "Add " + driverItem.DisplayLabel;
                this.UndoRedoStack.Push(cmd);
            }
        }

        /// <summary>
        /// Method for remove driver info in the universe
        /// </summary>
        /// <param name="driverRemovedEvent">DriverRemovedEvent</param>
        public void OnDriverRemoved(DriverRemovedEvent driverRemovedEvent)
        {
            // Each ID is matched against DriverId of the folder's items. IDs with no matching item
            // are skipped.
            IEnumerable<int> driverIds = driverRemovedEvent.EventArgs;
            // The folder is captured once so it can be selected at the end, even when none of the
            // IDs matched.
            var driverFolderItem = this.DriverFolder;

            foreach (var id in driverIds)
            {
                var driver = this.DriverFolder.Children.OfType<SystemArchitectureUniverseItem>().FirstOrDefault(x => x.DriverId == id);
                if (driver != null)
                {
                    // The sync event is published with the item while it is still in the tree. The
                    // item is then removed from the folder and disposed.
                    this.mEventAggregator?.GetEvent<SyncSystemArchitectureUniverseAndEditorEvent>().Publish(driver);
                    this.DriverFolder.Children.Remove(driver);
                    (driver as IDisposable)?.Dispose();
                }
            }

            // Selection moves to the drivers folder, and DriverChangedEvent is published with the
            // folder.
            this.ClearAndAddToSelectedItems(driverFolderItem);
        }

        /// <summary>
        /// Removes the selected drivers
        /// </summary>
        public void RemoveDriver()
        {
            // Passes no IDs, so RemoveDrivers works on the current selection.
            this.RemoveDrivers();
        }

        /// <summary>
        /// Subscribe to driver added event.
        /// </summary>
        public void SubscribeDriverAddition()
        {
            // The lambda passes only the event, so OnDriverAdded uses the series and model fields.
            // The token is kept for UnsubscribeDriverAddition.
            mDriverAddedSubscriptionToken = mDriverService.EventHandler.Subscribe<DriverAddedEvent>(e => OnDriverAdded(e));
        }

        /// <summary>
        /// Subscribe to driver remove event.
        /// </summary>
        public void SubscribeDriverRemove()
        {
            // The token is kept so UnsubscribeDriverRemove and Dispose can detach the handler.
            mDriverRemovedSubscriptionToken = mDriverService.EventHandler.Subscribe<DriverRemovedEvent>(e => OnDriverRemoved(e));
        }

        /// <summary>
        /// Method to unsubscribe the driver added event.
        /// </summary>
        public void UnsubscribeDriverAddition()
        {
            // The token is nulled after disposal, so a second call does nothing.
            if (mDriverAddedSubscriptionToken != null)
            {
                mDriverService.EventHandler.Unsubscribe(mDriverAddedSubscriptionToken);
                this.mDriverAddedSubscriptionToken.Dispose();
                mDriverAddedSubscriptionToken = null;
            }
        }

        /// <summary>
        /// UnsubscribeDriverRemove
        /// </summary>
        public void UnsubscribeDriverRemove()
        {
            // Same pattern as UnsubscribeDriverAddition: unsubscribe, dispose the token, and null
            // it so repeated calls do nothing.
            if (mDriverRemovedSubscriptionToken != null)
            {
                mDriverService.EventHandler.Unsubscribe(mDriverRemovedSubscriptionToken);
                this.mDriverRemovedSubscriptionToken.Dispose();
                mDriverRemovedSubscriptionToken = null;
            }
        }

        /// <summary>
        /// UnsubscribeLocaleChangeEvent
        /// </summary>
        public void UnsubscribeLocaleChangeEvent()
        {
            // Removes one registration of the handler that ProjectCreatedEvent adds.
            LocalizeDictionary.Instance.PropertyChanged -= this.UILocalization_Changed;
        }

        /// <summary>
        /// UnSelectModuleDataItem
        /// </summary>
        /// <param name="item">item</param>
        internal void UnSelectModuleDataItem(IUniverseItem item)
        {
            // Depth-first: the item and every descendant lose IsSelected. SelectedItems itself is
            // left unchanged.
            item.IsSelected = false;

            if (item.Children != null)
            {
                foreach (IUniverseItem childItem in item.Children)
                {
                    this.UnSelectModuleDataItem(childItem);
                }
            }
        }
        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Method to Add Driver
        /// </summary>
        /// <param name="plcDeviceInfo">plcDeviceInfo</param>
        /// <param name="portName">portName</param>
        private void AddDriver(IPlcDeviceInfo plcDeviceInfo, string portName)
        {
            // Only forwards the request to the driver service; this method does not touch the
            // tree.
            this.mDriverService.AddDriver(plcDeviceInfo.DriverInternalName, plcDeviceInfo.Manufacturer, plcDeviceInfo.EquipmentInternalName, portName);
        }

        /// <summary>
        /// Method to Add Driver for Target Device
        /// </summary>
        /// <param name="plcDeviceInfo"></param>
        /// <param name="driversPortList"></param>
        private void AddTargetInterfaceDriver(IPlcDeviceInfo plcDeviceInfo, IEnumerable<string> driversPortList)
        {
            // Ports for which IsInvalidPort is true are skipped. The first remaining port with no
            // driver of the same internal name, equipment name and port gets a new driver, and the
            // loop stops. For example, with ports COM1 and COM2 where COM1 is taken, COM1's
            // existing item is selected, then a driver is added on COM2.
            if (driversPortList != null && driversPortList.Any())
            {
                bool isValidDriver = false;
                foreach (string port in driversPortList)
                {
                    if (!this.IsInvalidPort(port))
                    {
                        // The comparisons are case-sensitive under the current culture, and all
                        // three values must match for the port to count as taken.
                        IDriver driver = this.mDriverService.Drivers.FirstOrDefault(x => string.Equals(x.InternalName, plcDeviceInfo.DriverInternalName, StringComparison.CurrentCulture) && string.Equals(x.PortName, port, StringComparison.CurrentCulture) && string.Equals(x.EquipmentInternalName, plcDeviceInfo.EquipmentInternalName, StringComparison.CurrentCulture));
                        if (driver == null)
                        {
                            this.AddDriver(plcDeviceInfo, port);
                            isValidDriver = true;
                            break;
                        }
                        else
                        {
                            // The existing driver's tree item is selected, and the loop moves on
                            // to the next port.
                            var driverVM = this.DriverFolder.Children.FirstOrDefault(x => x is SystemArchitectureUniverseItem sysUniverseItem && sysUniverseItem.DriverId == driver.ID);
                            this.ClearAndAddToSelectedItems(driverVM);
                        }
                    }
                }

                // Reached when no port received a new driver: every port was skipped or already
                // taken, so the service is asked for its feedback without arguments.
                if (!isValidDriver)
                {
                    // All the drivers are already added in the particular device series.
                    this.mDriverService.CreateFeedbackInformation();
                }
            }
        }

        /// <summary>
        /// Clears the previously selected items and selects the current item
        /// </summary>
        /// <param name="selectedItem">selected driver item</param>
        private void ClearAndAddToSelectedItems(IUniverseItem selectedItem)
        {
            // Enforces a single selection. Earlier items are deselected and removed first, then
            // this one is marked, added and published.
            this.ClearSelectedItems();
            selectedItem.IsSelected = true;
            this.SelectedItems.Add(selectedItem);
            // The cast yields null for items of other classes, so subscribers then receive null.
            this.mEventAggregator.GetEvent<DriverChangedEvent>().Publish(selectedItem as SystemArchitectureUniverseItem);
        }

        /// <summary>
        /// Method to ClearSelectedItems
        /// </summary>
        private void ClearSelectedItems()
        {
            // IsSelected is reset on each item before the collection is emptied, so no item stays
            // highlighted after leaving the selection.
            foreach (IUniverseItem item in this.SelectedItems)
            {
                item.IsSelected = false;
            }

            this.SelectedItems.Clear();
        }

        /// <summary>
        /// PortName DynamicObject
        /// </summary>
        /// <param name="driver">driver</param>
        /// <returns></returns>
        private dynamic GetDynamicPortObject(IDriver driver)
        {
            // ExpandoObject raises PropertyChanged when a member is set, so the PortName binding
            // in SetMultibindingforDriverName updates when the handler below reassigns it. Each
            // call attaches a new handler to the driver.
            dynamic dynamicPortInfo = new ExpandoObject();
            dynamicPortInfo.PortName = this.GetPortName(driver.PortName);
            driver.PropertyChanged += (s, e) =>
            {
                if (string.Equals(e.PropertyName, "PortName", StringComparison.Ordinal))
                {
                    // Reapplies the same normalisation as the initial value, so the label shows
                    // "Ethernet" for every Ethernet port.
                    dynamicPortInfo.PortName = this.GetPortName(driver.PortName);
                }
            };
            return dynamicPortInfo;
        }

        /// <summary>
        /// Gets the Port name
        /// </summary>
        /// <param name="Item">PortName</param>
        /// <returns>Updated port name</returns>
        private string GetPortName(string Item)
        {
            // Case-insensitive prefix test: "ethernet_2" and "Ethernet" both give "Ethernet", and
            // other names are returned unchanged.
            if (Item.StartsWith("Ethernet", StringComparison.OrdinalIgnoreCase))
                return "Ethernet";
            else
                return Item;
        }

        /// <summary>
        /// Method to Initialize Event Subscription
        /// </summary>
        [CoverageExclude]
        private void InitializeEvent()
        {
            // The payload lookups write straight into the fields. A missing "DriverSeries" key
            // sets mDriverSeries to null, and short-circuiting then leaves mDriverModel untouched.
            this.mEventAggregator.GetEvent<AddDriverEvent>().Subscribe((data) =>
            {
                if (data.TryGetValue("DriverSeries", out this.mDriverSeries) && data.TryGetValue("DriverModel", out this.mDriverModel))
                {
                    // The series and model chosen by the user select the device info. Its
                    // SupportedPorts filters the target's ports down to the candidate ports.
                    var plcDeviceInfo = this.mDeviceInfo.GetPlcDeviceInfo(this.mDriverSeries.Name, this.mDriverSeries.DisplayName, this.mDriverModel.Name);
                    var driversPortList = this.mTargetService.Target.TargetDeviceInfo.GetPorts(plcDeviceInfo.SupportedPorts);
                    int duplicateId;
                    // The maximum-count check runs first. When it fails, feedback names the
                    // duplicate ID and "Manufacturer-DriverInternalName", and no port is tried.
                    if (this.mDriverService.IsDriverMaxAdded(plcDeviceInfo, out duplicateId))
                    {
                        this.mDriverService.CreateFeedbackInformation(duplicateId, plcDeviceInfo.Manufacturer + "-" + plcDeviceInfo.DriverInternalName);
                        return;
                    }
                    else
                    {
                        this.AddTargetInterfaceDriver(plcDeviceInfo, driversPortList);
                    }
                }
            });

            // Editor removal requests carry driver IDs, so RemoveDrivers removes those folder
            // items rather than the selection.
            this.mEventAggregator.GetEvent<RemoveDriverRequestedFromEditor>().Subscribe(RemoveDrivers);

            // Every project creation rebuilds the tree and adds the locale handler again.
            this.mEventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe((x) =>
            {
                this.PrepareUniverseDataAsync();
                LocalizeDictionary.Instance.PropertyChanged += this.UILocalization_Changed;
            });

            // Closing a project disposes the items and drops ModuleData; see Clear.
            this.mEventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(x =>
            {
                this.Clear();
            });

            //Subscribing to the events.
            if (this.mServiceEventHandler != null)
            {
                // Each target service event maps to one dialog method. Every method shows its
                // dialog only while a root exists and selected object models are present.
                this.mServiceEventHandler.Subscribe<EnableHardwareConfigDisableEvent>(e =>
                {
                    this.ShowHardwareConfigMessage();
                });
                this.mServiceEventHandler.Subscribe<EnableEthernetDownload>(e =>
                {
                    this.ShowEthernetMessage();
                });

                this.mServiceEventHandler.Subscribe<TransferTypeChanged>(e =>
                {
                    this.ShowTransferTypeMessage();
                });

                this.mServiceEventHandler.Subscribe<KeepRuntimeDataConfirmationDialogEvent>(e =>
                {
                    this.ShowKeepRuntimeDataConfirmationDialog();
                });
            }
        }

        /// <summary>
        /// To check the driver is already added for the same port
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private bool IsDriverAdded(string port)
        {
            // Matches any driver by port with ordinal string equality, whatever its driver type.
            return this.mDriverService.Drivers.Any(x => x.PortName == port);
        }

        /// <summary>
        /// To check whether the requested  port is added in universal hardware configuration panel
        /// If APLC port is selected then check ensure that universal hardware configuration panel is added
        /// </summary>
        /// <param name="port">Port to verify</param> 
        /// <returns>true/false</returns>
        private bool IsInvalidPort(string port)
        {
            // A UHC port counts as invalid when a driver already uses it. An ADDITIONALPORT port
            // with no driver shows a warning and returns false, so it is still used; with a driver
            // it returns true and is skipped. Any other port returns false.
            if (port.Contains(PortType.UHCPORT.ToString()))
            {
                return this.IsDriverAdded(port);
            }
            else if (port.Contains("ADDITIONALPORT"))
            {
                bool isConfigPanelExists = this.IsDriverAdded(port);
                if (!isConfigPanelExists)
                {
                    this.ShowWarningMessageForAdditionalPort();
                }

                return isConfigPanelExists;
            }

            return false;
        }

        /// <summary>
        /// Navigate to help
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Routed Event Args </param>
        private void NavigateToHelp(object sender, RoutedEventArgs e)
        {
            // Opens the transfer help. It is attached to the help button in
            // ShowTransferTypeMessage.
            HelperFile.LaunchTransferHelpPath();
        }

        /// <summary>
        ///Prepare data and update the universe.
        /// </summary>
        [CoverageExclude]
        private void PrepareUniverseDataAsync()
        {
            // Runs to completion before returning. An existing ModuleData is emptied and reused;
            // after Clear set it to null, a new collection is created.
            this.driversSystemArchitectureUniverseItem = null;
            if (this.mModuleData != null)
            {
                this.mModuleData.Clear();
            }
            else
            {
                this.mModuleData = new ObservableCollection<IUniverseItem>();
            }

            string driversHeader = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "DRIVERS");
            string targetHeader = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "TARGET");
            // The drivers folder starts with an empty children collection, which later receives
            // the driver items.
            this.driversSystemArchitectureUniverseItem = new SystemArchitectureUniverseItem(driversHeader, SystemArchitectureItemType.Device, string.Empty, string.Empty, new ObservableCollection<IUniverseItem>(), string.Empty, 0);
            var hmiItemChild = new ObservableCollection<IUniverseItem> { this.driversSystemArchitectureUniverseItem };
            // The root holds the folder as its only child, which is the shape DriverFolder
            // requires.
            var hmiItem = new SystemArchitectureUniverseItem(targetHeader, SystemArchitectureItemType.Root, string.Empty, string.Empty, hmiItemChild, string.Empty, 0);
            // The root's label is bound to the current target's Name, so renaming the target
            // relabels the root.
            Binding universeHeaderBind = new Binding("Name") { Source = this.mTargetService.Target };
            BindingOperations.SetBinding(hmiItem, SystemArchitectureUniverseItem.DisplayLabelProperty, universeHeaderBind);

            this.mModuleData.Add(hmiItem);

            // Update parent.
            this.driversSystemArchitectureUniverseItem.UniverseParent = Target;

            // One item is built for each driver the service already holds, for example after a
            // project is opened.
            foreach (var driver in this.mDriverService.Drivers)
            {
                IPlcDeviceInfo plcDeviceInfo = this.mDriverService.GetPlcDeviceInfo(driver.InternalName, driver.EquipmentInternalName);
                // Model and series are found by name in the device catalogue; either can be null
                // when no name matches.
                IDisplayInfo driverModel = this.mDeviceInfo.GetPlcModels(plcDeviceInfo.SeriesName, null).FirstOrDefault(x => x.Name == plcDeviceInfo.ModelName);
                IDisplayInfo driverSeries = this.mDeviceInfo.GetPlcSeries(null).FirstOrDefault(x => x.Name == plcDeviceInfo.SeriesName);

                var portName = this.GetPortName(driver.PortName);
                // Defines.DriversDisplayName is filled with series display name, driver name and
                // normalised port. The multibinding set below then takes over the label.
                var driverViewName = string.Format(CultureInfo.InvariantCulture, Defines.DriversDisplayName, driverSeries?.DisplayName, driver.Name, portName);

                // Skips any driver whose ID already has an item. The folder is new, so only a
                // repeated ID in Drivers is skipped.
                if (this.DriverFolder.Children.FirstOrDefault(x => x is SystemArchitectureUniverseItem systemArchUniverseItem && systemArchUniverseItem.DriverId == driver.ID) == null)
                {
                    // With true passed for isReadSelectedValue, the driver's SIO and speed types
                    // are refreshed before its item is created.
                    this.UpdateDriverProperty(driver, true);
                    var driverItem = new SystemArchitectureUniverseItem(driverViewName, SystemArchitectureItemType.Driver, plcDeviceInfo.DriverInternalName,
                        plcDeviceInfo.EquipmentInternalName, null, portName, driver.ID)
                    { UniverseParent = this.DriverFolder, DriverSeries = driverSeries, DriverModel = driverModel };
                    this.SetMultibindingforDriverName(driverSeries, driver, driverItem);
                    // The folder field is the same object DriverFolder returns, since the root was
                    // already added to ModuleData.
                    this.driversSystemArchitectureUniverseItem.Children.Add(driverItem);
                }

                var viewModel = this.mContainer.Resolve<object>("DevicesViewModel");
            }
        }

        /// <summary>
        /// Removes multiple drivers
        /// </summary>
        /// <param name="driverIds">List of driverIds (If empty remove selected item)</param>
        private void RemoveDrivers(IEnumerable<int> driverIds = null)
        {
            // Must make a copy of the SelectedItems collection to avoid modifying the collection inside the foreach
            var selectedItemsCopy = (driverIds != null) ? this.DriverFolder.Children.OfType<SystemArchitectureUniverseItem>().Where(x => driverIds.Contains(x.DriverId)).ToList() : this.SelectedItems.OfType<SystemArchitectureUniverseItem>().ToList();
            // Series and model lists get one entry per selected item, in step with each other. The
            // drivers list gets every service driver matching that item.
            var drivers = new List<IDriver>();
            var driverSeries = new List<IDisplayInfo>();
            var driverModel = new List<IDisplayInfo>();
            foreach (var SelectedItem in selectedItemsCopy)
            {
                // A driver matches only when its internal name, equipment name and ID all equal
                // the item's values.
                drivers.AddRange(this.mDriverService.Drivers.Where(z => z.InternalName == SelectedItem.DriverInternalName && z.EquipmentInternalName == SelectedItem.EquipmentInternalName && z.ID == SelectedItem.DriverId).ToList());
                driverSeries.Add(SelectedItem.DriverSeries);
                driverModel.Add(SelectedItem.DriverModel);
            }

            // Add throws ArgumentException if one driver ID appears twice, for example when two
            // items carry the same DriverId.
            IDictionary<int, int> driverDictionary = new Dictionary<int, int>();
            foreach (int driverId in drivers.Select(x => x.ID))
            {
                driverDictionary.Add(driverId, driverId);
            }

            // The delete command receives the driver IDs with the series and model of each removed
            // item.
            var parameters = new SystemArchitectureUndoableCommandArgs(UndoableAction.Delete, this.mDriverService, driverDictionary, this.mContainer)
            {
                IsDrivers = true,
                DevicesViewModel = this.mContainer.Resolve<object>("DevicesViewModel") as DevicesViewModel,
                SystemArchitectureUniverseItemViewModel = this,
                DriverSeries = driverSeries,
                DriverModel = driverModel,
            };

            var cmd = new SystemArchitectureUndoableCommand(parameters);
            // One driver gives "Remove <label>" and three give "Remove 3 Drivers". With nothing
            // selected the text is "Remove " with no label.
            cmd.Description = "Remove " + selectedItemsCopy.FirstOrDefault()?.DisplayLabel;
            if (drivers.Count > 1)
            {
                cmd.Description = "Remove " + drivers.Count + " Drivers";
            }

            // The command is pushed before the service removes the drivers. Items leave the folder
            // in OnDriverRemoved for IDs that DriverRemovedEvent reports.
            this.UndoRedoStack.Push(cmd);
            this.mDriverService.RemoveDriver(drivers.Select(x => x.ID));
        }

        /// <summary>
        /// Sets the multibinding for the driver display name
        /// </summary>
        /// <param name="Series">Series</param>
        /// <param name="driver">driver</param>
        /// <param name="driverItem">driverItem</param>
        private void SetMultibindingforDriverName(IDisplayInfo Series, IDriver driver, SystemArchitectureUniverseItem driverItem)
        {
            // Format "{0}-{1}({2})": series display name "S", driver name "D" and port "Ethernet"
            // give "S-D(Ethernet)".
            MultiBinding multibinding = new MultiBinding();
            multibinding.StringFormat = "{0}-{1}({2})";
            multibinding.Bindings.Add(new Binding("DisplayName") { Source = Series });
            multibinding.Bindings.Add(new Binding("Name") { Source = driver });
            multibinding.Bindings.Add(new Binding("PortName") { Source = this.GetDynamicPortObject(driver) });
            // NotifyOnSourceUpdated lets SourceUpdated fire on the target when a source value is
            // pushed through the binding.
            multibinding.NotifyOnSourceUpdated = true;
            // Setting this binding replaces whatever literal label the item was constructed with.
            BindingOperations.SetBinding(driverItem, SystemArchitectureUniverseItem.DisplayLabelProperty, multibinding);
        }

        /// <summary>
        /// ShowEthernetMessage
        /// </summary>
        private void ShowEthernetMessage()
        {
            // With a null selected-object view model or null models, Count() != 0 compares null
            // with 0 and is true. This message is then still shown whenever a root exists.
            var selectedObjectModels = this._selectedObject?.SelectedObjectModels;
            if (this.Target != null && selectedObjectModels?.Count() != 0)
            {
                // The resource key for the message comes from the MSGENABLEETHERNET app setting
                // and is appended to the main localization prefix.
                var msgEnableEthernet = ConfigurationManager.AppSettings["MSGENABLEETHERNET"];
                this._messageService.ShowMessageAsync(this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + msgEnableEthernet), this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_INFO_TITLE"), MessageType.INFO);
            }
        }

        /// <summary>
        /// ShowHardwareConfigMessage
        /// </summary>
        private void ShowHardwareConfigMessage()
        {
            if (this.Target != null && this._selectedObject != null && this._selectedObject.SelectedObjectModels != null && this._selectedObject.SelectedObjectModels.Any())
            {
                var msgDisableConfigString = ConfigurationManager.AppSettings["MSGDISABLEHARDWARECONFIG"];
                // The task is not awaited, so the handler returns before the user answers. The
                // dialog's result is not read here.
                this._messageService.ShowMessageAsync(this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + msgDisableConfigString), this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_INFO_TITLE"), MessageType.CONFIRM);
            }
        }

        /// <summary>
        /// Method to show the KeepRuntimeData Confirmation Dialog when the user try to change the values in the Device->SelectedObject tab.
        /// </summary>
        private void ShowKeepRuntimeDataConfirmationDialog()
        {
            if (this.Target != null && this._selectedObject != null && this._selectedObject.SelectedObjectModels != null && this._selectedObject.SelectedObjectModels.Any())
            {
                // Confirmation text comes from the system architecture resources; the title comes
                // from the main resources.
                this._messageService.ShowMessageAsync(this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "TXT_Keep_Runtime_Data_Confirmation_Message"), this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_INFO_TITLE"), MessageType.CONFIRM);
            }
        }

        /// <summary>
        /// Method to show message for Transfer Type change.
        /// </summary>
        private void ShowTransferTypeMessage()
        {
            if (this.Target != null && this._selectedObject != null && this._selectedObject.SelectedObjectModels != null && this._selectedObject.SelectedObjectModels.Any())
            {
                // Style and border brush come from application resources by key; the as casts
                // leave them null if the keys hold other types.
                Button helpButton = new Button()
                {
                    Style = Application.Current.Resources["IconButton"] as Style,
                    BorderBrush = Application.Current.Resources["Help"] as System.Windows.Media.VisualBrush,
                    ToolTip = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_TRANSFER_HELP"),
                };

                // The click handler is attached before the dialog opens and detached by the
                // continuation after its task completes. The continuation runs on the captured UI
                // synchronization context.
                helpButton.Click += this.NavigateToHelp;
                this._messageService.ShowMessageAsync(
                    this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_TRANSFER_CHNAGE"),
                    this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_INFO_TITLE"),
                    MessageType.INFO,
                    helpButton).ContinueWith(x => { helpButton.Click -= this.NavigateToHelp; }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Method to show warning message when additional port is added without PLC Option Cassette.
        /// </summary>
        private void ShowWarningMessageForAdditionalPort()
        {
            // Shown synchronously from IsInvalidPort, so the port search in
            // AddTargetInterfaceDriver waits until the user closes this warning.
            string title = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "CONNECT_TO_TARGET");
            string messageContent = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "SPECIFIC_UNIT_ADDITION_INFORMATION");
            this._messageService.ShowMessage(messageContent, title, MessageType.VALIDATION_WARNING, DialogButtons.OK, DefaultMessageActionButton.Button1, null);
        }

        /// <summary>
        /// OnUILanguageChanged Event handled.
        /// </summary>
        /// <param name="sender"> sender Object </param>
        /// <param name="e"> PropertyChangedEventArgs</param>
        private void UILocalization_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // After Clear has set mModuleData to null, there are no items to update.
            foreach (var item in this.mModuleData ?? Enumerable.Empty<IUniverseItem>())
            {
                // Walks every tree item so each label is re-resolved for the new language.
                this.UpdateUniverseItemDisplayText(item);
            }

            // Header is re-read from the localization dictionary after this notification.
            this.OnPropertyChanged(() => this.Header);
        }

        /// <summary>
        /// Wrapper method for updating the SIO type and Speed Type properties of drivers using TargetDeviceInfo
        /// </summary>
        /// <param name="driver">The driver</param>
        /// <param name="isReadSelectedValue">True if read selected value, false otherwise</param>
        private void UpdateDriverProperty(IDriver driver, bool isReadSelectedValue = false)
        {
            // Now update both SIO and speed. If one of them returns false then no need to update the other one.
            if (this.mDriverService.UpdateDriverSIOType(driver, isReadSelectedValue)
                && this.mDriverService.UpdateDriverSpeedType(driver, isReadSelectedValue))
            {
                // Published only when both updates return true. Because of the short-circuit, the
                // speed type is not updated when the SIO update returns false.
                this.mEventAggregator?.GetEvent<DriverPortChangeEvent>()?.Publish(driver);
            }
        }

        /// <summary>
        /// Updates the display text of the universe item.
        /// </summary>
        /// <param name="universeItem">The universe item</param>
        private void UpdateUniverseItemDisplayText(IUniverseItem universeItem)
        {
            // Post-order: children are relabelled before their parent.
            if (universeItem != null && universeItem.Children != null)
            {
                universeItem.Children.ForEach(i => this.UpdateUniverseItemDisplayText(i));
            }

            if (universeItem != null)
            {
                universeItem.UpdateDisplayLabel();
            }
        }
        #endregion Private Methods

        #region Command Methods

        /// <summary>
        /// Clear Search.
        /// </summary>
        public void ClearSearch()
        {
        }

        public void Copy()
        {
        }

        /// <summary>
        /// Handle Delete Command
        /// </summary>
        [CoverageExclude("Cannot test dialog.The method inside RemoveDriver is tested already.")]
        public void Delete()
        {
            // Button2 is the default. Only an explicit true answer proceeds; a false or null
            // result leaves the drivers unchanged.
            bool? result = this._messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.INFO, DialogButtons.YESNO, DefaultMessageActionButton.Button2);
            if (result.HasValue && result.Value)
            {
                var title = this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "TXT_Drivers_Remove_PROGRESS_TITLE");
                var operationMessage = this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "TXT_Drivers_Remove_PROGRESS_MESSAGE");
                // The progress bar is shown for the removal and ended after RemoveDriver returns.
                this._progressBarService.StartProgress(title, operationMessage, true);
                this.RemoveDriver();
                this._progressBarService.EndProgress();
            }
        }

        public void Paste()
        {
        }

        public void Search(string searchText)
        {
        }
        #endregion Command Methods

        #region IDisposable Interface

        /// <summary>
        /// Dispose the procedures
        /// </summary>
        public void Dispose()
        {
            // Runs Dispose(true) for the driver service subscriptions, then detaches one locale
            // handler registration.
            this.Dispose(true);
            GC.SuppressFinalize(this);
            //Un-Subscribe the public events.
            LocalizeDictionary.Instance.PropertyChanged -= this.UILocalization_Changed;
        }

        #endregion IDisposable Interface

        public void OnDoubleClicked(IUniverseItem item)
        {
            // A double-click publishes false here, where a single click publishes true. System
            // architecture items are then announced as the changed driver.
            this.mEventAggregator.GetEvent<ShowSystemArchitectureViewEvent>().Publish(false);
            if (item is ISystemArchitectureUniverseItem)
            {
                // Items that are not ISystemArchitectureUniverseItem change nothing beyond the
                // view event.
                this.mEventAggregator.GetEvent<DriverChangedEvent>().Publish(item as ISystemArchitectureUniverseItem);
            }
        }

        public void OnSingleClicked(IUniverseItem item)
        {
            // A null item is passed on as null, which makes PublishDriverSelectEvent do nothing.
            this.mEventAggregator.GetEvent<ShowSystemArchitectureViewEvent>().Publish(true);
            // The single item is wrapped in a one-element list.
            this.PublishDriverSelectEvent(item == null ? null : new List<IUniverseItem>() { item });
        }

        /// <summary>
        /// Check for can delete item
        /// </summary>
        /// <returns></returns>
        private bool CanDeleteItem()
        {
            // Empty selection gives false. A selection holding only driver items gives true. Any
            // Root, Unit or Device item, such as the drivers folder, makes it false. Items of
            // other types count as deletable.
            var result = false;

            if (this.SelectedItems.Count > 0)
            {
                result = this.SelectedItems.Where(x =>
                {
                    if (x is ISystemArchitectureUniverseItem systemArchitectureUniverseItem && systemArchitectureUniverseItem.ItemType == SystemArchitectureItemType.Root)
                    {
                        return true;
                    }

                    if (x is ISystemArchitectureUniverseItem systemArchitectureUniverseItem1 && systemArchitectureUniverseItem1.ItemType == SystemArchitectureItemType.Unit)
                    {
                        return true;
                    }

                    if (x is ISystemArchitectureUniverseItem systemArchitectureUniverseItem2 && systemArchitectureUniverseItem2.ItemType == SystemArchitectureItemType.Device)
                    {
                        return true;
                    }

                    return false;
                }).Count() == 0;
            }

            return result;
        }

        private void PublishDriverSelectEvent(IEnumerable<IUniverseItem> items)
        {
            // Unlike ClearAndAddToSelectedItems, this does not reset IsSelected on replaced items.
            // A first item of another class leaves the selection empty and publishes nothing.
            if (items != null && this.mSelectedItems != null)
            {
                if (this.SelectedItems.Any())
                {
                    this.SelectedItems.Clear();
                }

                // Only the first item is used. OnSingleClicked always passes one element, so
                // First() has an element to return.
                var driverVM = items.First() as SystemArchitectureUniverseItem;
                if (driverVM != null)
                {
                    this.SelectedItems.Add(driverVM);
                    this.mEventAggregator.GetEvent<DriverChangedEvent>().Publish(driverVM);
                }
            }
        }
    }
}
