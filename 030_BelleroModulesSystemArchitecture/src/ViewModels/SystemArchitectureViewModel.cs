/*
 * Builds and keeps up to date the topology drawing behind DrawObjectsList: a flat collection
 * holding the target, an optional OPC client, one model per driver, the connections between them
 * and text labels on some connections. Construction loads the current target first, because
 * LoadSelectedTarget creates the position manager that the OPC and driver steps use for
 * coordinates. It then adds the OPC client if it is enabled in the target properties, adds every
 * driver from the driver service, and hooks change events on the driver collection, the target and
 * its property collection so the drawing follows later edits. Whenever drivers change,
 * ReDrawTopology pulls all driver models and their connections out of the list and re-adds them
 * grouped by port type. Event aggregator subscriptions reload the drawing when a project is
 * created, unhook and clear it when a project closes, and recompute database sizes after build
 * validation, a target change or activation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Modules.SystemArchitecture.Converter;
using Bellero.Modules.SystemArchitecture.Events;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.SystemArchitectureTools;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class SystemArchitectureViewModel : BindableBase, ISystemArchitectureTabViewModel,
        IDelete, IFocusableView, IActive
    {
        #region Private fields

        private const string DeviceInfo = "DeviceInfo";

        /// <summary>
        /// Fixed drawing Id shared by the OPC client model, its connection and its label; lookups
        /// pair it with DeviceObjectType or the object type because an Id alone is not unique
        /// across kinds of objects.
        /// </summary>
        private const int OpcUniqueDrawingId = -2;

        /// <summary>
        /// Fixed drawing Id given to the target model in LoadSelectedTarget.
        /// </summary>
        private const int TargetUniqueDrawingId = -1;

        private readonly IApplicationEnvService _applicationEnvService;

        private readonly IDriverService _driverService;

        private readonly IEventAggregator _eventAggregator;

        private readonly ISelectedObjectViewModel _selectedObjectViewModel;

        private readonly ITargetService _targetService;

        private ObservableCollection<IDrawObject> _drawObjectsList;

        /// <summary>
        /// Replaced with a new instance on every LoadSelectedTarget call and stays null until a
        /// target with device info has been loaded, which is why most calls reach it through the
        /// null-conditional operator.
        /// </summary>
        private Converter.PositionAndConnectionManager _positionManager;

        private IDrawObject _selectedTargetModel;

        /// <summary>
        /// Starts as an empty list in SubscribeVariableImportEvents; no tokens are added to it in
        /// this class.
        /// </summary>
        private List<IEventSubscriptionToken> _variableImportEventSubscriptions;

        /// <summary>
        /// Holds the last driver collection whose CollectionChanged was hooked or unhooked; it is
        /// read again from the service before each use instead of being trusted.
        /// </summary>
        private INotifyCollectionChanged drivers;

        /// <summary>
        /// Set from the EnableOPCSetting value when LoadOpcTarget finds it; decides whether the OPC
        /// client is drawn on load.
        /// </summary>
        private bool IsOpcEnable;

        /// <summary>
        /// Holds the last target whose PropertyChanged was hooked or unhooked; refreshed from the
        /// service on load and on close.
        /// </summary>
        private INotifyPropertyChanged target;

        /// <summary>
        /// Holds the last target property collection watched for removals of the OPC settings
        /// entry.
        /// </summary>
        private INotifyCollectionChanged targetProps;

        public ICommand AddCommand;

        public ICommand DeleteCommandCommand;

        public ICommand KeyboardMouseCommand;

        public ICommand MouseClickCommand;

        public ICommand MouseMoveDownCommand;

        public ICommand MouseMoveUpCommand;

        /// <summary>
        /// The OPC client model built by LoadOpcTarget whenever target device info exists, even
        /// when OPC is disabled, so that enabling OPC later can redraw it without rebuilding it.
        /// </summary>
        public IDrawObject SelectedClientModel;

        private bool isBusy;

        #endregion

        #region Properties

        private ITarget Target => _targetService?.Target;

        /// <summary>
        /// Dereferences the target without a null check; it is only read after
        /// Target?.TargetDeviceInfo has been checked non-null.
        /// </summary>
        private ITargetDeviceInfo TargetInfo => _targetService.Target.TargetDeviceInfo;

        public bool CanDelete => false;

        public double CanvasHeight => 3000;

        public double CanvasWidth => 3000;

        public IDbCalculation DbCalculation => _targetService?.DbSizeCalculation;

        /// <summary>
        /// Internal code changes _drawObjectsList in place, so the view is updated by the
        /// ObservableCollection's own change events; this setter only notifies when the whole
        /// collection is swapped.
        /// </summary>
        public ObservableCollection<IDrawObject> DrawObjectsList
        {
            get => _drawObjectsList;
            set
            {
                _drawObjectsList = value;
                OnPropertyChanged(() => DrawObjectsList);
            }
        }

        public int DriverID => -1;

        public SystemArchitectureItemType ItemType { get; set; }

        public IDrawObject SelectedTargetModel
        {
            get => _selectedTargetModel;
            set
            {
                _selectedTargetModel = value;
                OnPropertyChanged(() => SelectedTargetModel);
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                OnPropertyChanged(() => IsBusy);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The order of the calls below matters: the list must exist before LoadTargetInitialData
        /// adds to it, and the target must be loaded before the position manager is used.
        /// </summary>
        public SystemArchitectureViewModel(IEventAggregator eventAggregator, ITargetService targetService,
            IApplicationEnvService applicationService, IDriverService driverService,
            ISelectedObjectViewModel selectedObjectViewModel)
        {
            _eventAggregator = eventAggregator;
            _targetService = targetService;
            _driverService = driverService;
            _selectedObjectViewModel = selectedObjectViewModel;
            IsBusy = false;
            _applicationEnvService = applicationService;
            _drawObjectsList = new ObservableCollection<IDrawObject>();
            ItemType = SystemArchitectureItemType.Topology;
            LoadTargetInitialData();
            InitializeEvents();
            SubscribeAndUpdateTargetUi();
            SubscribeVariableImportEvents();
        }

        #endregion

        #region Publics methods

        public void CleanUp()
        {
        }

        public void Deactivate()
        {
        }

        public void Delete()
        {
        }

        /// <summary>
        /// Both arguments are ignored; loading data here only restarts the database size
        /// calculation.
        /// </summary>
        public void LoadData(SystemArchitectureItemType universeItemType, int driverID)
        {
            Refresh();
        }

        public void UpdateErrors(TargetFeedbackSelectedEventArgs obj)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs the three size calculations one after another in the order SRAM, USB, SD card; each
        /// starts only after the previous one has completed.
        /// </summary>
        private async Task CalculateDbSize()
        {
            await DbCalculation.GetSizeForSramAsync();
            await DbCalculation.GetSizeForUSBAsync();
            await DbCalculation.GetSizeForSDCardAsync();
        }

        /// <summary>
        /// Before clearing, detaches Driver_PropertyChanged from each driver's localDriverInstance
        /// and disposes every disposable draw object, so cleared models neither keep receiving
        /// driver events nor keep resources. The list is cleared only after the loop because
        /// modifying it during the foreach would throw.
        /// </summary>
        private void CleanObjectList()
        {
            if (_drawObjectsList != null)
            {
                foreach (var item in _drawObjectsList)
                {
                    // Unsubscribe from driver PropertyChanged
                    if (item is DriverModel driver)
                    {
                        driver.localDriverInstance.PropertyChanged -=
                            Driver_PropertyChanged;
                    }

                    // Dispose any remaining IDisposable objects (like TextObjectModel)
                    (item as IDisposable)?.Dispose();
                }

                _drawObjectsList.Clear();
            }
        }


        private void InitializeDbViewEvents()
        {
            // Every build validation recomputes the database sizes; the async lambda is
            // fire-and-forget, so the publisher does not wait for the result.
            _eventAggregator.GetEvent<BuildValidationEvent>().Subscribe(async e => { await CalculateDbSize(); });
        }

        private void InitializeEvents()
        {
            // On a new project the old drawing is cleared and rebuilt from scratch; the rebuild
            // re-hooks all handlers, and the detach-then-attach pattern in LoadTargetInitialData
            // stops them from being registered twice.
            _eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(e =>
            {
                CleanObjectList();
                LoadTargetInitialData();
            });

            // On close the event sources are read again from the services, not taken from the
            // cached fields, so the handlers are removed from whatever instances are current at
            // that moment.
            _eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(e =>
            {
                //Unsubscribe all events
                drivers = _driverService?.Drivers as INotifyCollectionChanged;
                if (drivers != null)
                {
                    drivers.CollectionChanged -= Drivers_CollectionChanged;
                }

                target = Target;
                if (target != null)
                {
                    target.PropertyChanged -= Target_PropertyChanged;
                }

                // Properties are read only when a target is loaded.
                targetProps = Target?.Properties;
                if (targetProps != null)
                {
                    targetProps.CollectionChanged -= TargetProps_CollectionChanged;
                }

                CleanObjectList();

                // Dispose the SelectedTargetModel
                (SelectedTargetModel as IDisposable)?.Dispose();
                SelectedTargetModel = null;
            });

            InitializeDbViewEvents();
        }

        private void LoadTargetInitialData()
        {
            LoadSelectedTarget();

            LoadOpcTarget();

            LoadSelectedDrivers();

            // Removing the handler before adding it leaves exactly one subscription even when this
            // method runs again after ProjectCreatedEvent on the same collection.
            drivers = _driverService?.Drivers as INotifyCollectionChanged;
            if (drivers != null)
            {
                drivers.CollectionChanged -= Drivers_CollectionChanged;
                drivers.CollectionChanged += Drivers_CollectionChanged;
            }

            target = Target;
            if (target != null)
            {
                target.PropertyChanged -= Target_PropertyChanged;
                target.PropertyChanged += Target_PropertyChanged;
            }

            targetProps = Target?.Properties;
            if (targetProps != null)
            {
                targetProps.CollectionChanged -= TargetProps_CollectionChanged;
                targetProps.CollectionChanged += TargetProps_CollectionChanged;
            }
        }

        /// <summary>
        /// When the OPCSettings property is removed from the target, the drawn OPC client, its
        /// connection and its label are taken out; nothing happens if no OPC client is currently
        /// drawn.
        /// </summary>
        private void TargetProperties_RemoveCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            //get OpcClient connected with removed target
            foreach (var item in e.OldItems)
            {
                var OpcClient = item as IProperty;

                if ((OpcClient?.Name.Equals("OPCSettings",
                         StringComparison.OrdinalIgnoreCase) == true) &&
                    CheckItemExists(OpcUniqueDrawingId, DeviceType.OpcClient))
                {
                    RemoveOpcClientWithConnection();
                }
            }
        }

        /// <summary>
        /// Only removals are handled; additions, replacements and resets of target properties leave
        /// the drawing as it is.
        /// </summary>
        private void TargetProps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                TargetProperties_RemoveCollectionChanged(e);
            }
        }

        /// <summary>
        /// A single driver with no port is placed in slot 1 with no connection; a single driver
        /// with a port gets a connection from GetDriverConnection, which is added before its label
        /// and the driver itself. Lists of any other size, including an empty list, go to
        /// AddMultipleDriverObjects, where an empty list adds nothing.
        /// </summary>
        private void AddDriverObjects(List<DriverModel> driverList)
        {
            if (driverList?.Count == 1)
            {
                var driver = driverList.First();
                if (driver.PortType == ConnectionPortType.None)
                {
                    _positionManager?.UpdateDriverLocationForId(driver, 1);
                    _drawObjectsList.Add(driver);
                }
                else
                {
                    var _connection = _positionManager?.GetDriverConnection(driverList, driver);
                    _drawObjectsList.Add(_connection);
                    AddNameForConnection(_connection);
                    _drawObjectsList.Add(driver);
                }
            }
            else
            {
                AddMultipleDriverObjects(driverList);
            }
        }

        /// <summary>
        /// Slot indexes are 1-based, so three drivers get slots 1, 2 and 3. LAN drivers each get
        /// their own connection from CreateConnection, drivers with no port are only positioned,
        /// and every other port type is positioned with any remaining matching connection removed,
        /// so in a group of two or more those drivers are drawn without a connection.
        /// </summary>
        private void AddMultipleDriverObjects(List<DriverModel> driverList)
        {
            for (var index = 1; index <= driverList.Count; index++)
            {
                var driver = driverList[index - 1];
                if (driver.PortType == ConnectionPortType.LAN)
                {
                    var _connection = _positionManager?.CreateConnection(index, driver);
                    _drawObjectsList.Add(_connection);
                    AddNameForConnection(_connection);
                    _drawObjectsList.Add(driver);
                }
                else if (driver.PortType == ConnectionPortType.None)
                {
                    _positionManager?.UpdateDriverLocationForId(driver, index);
                    _drawObjectsList.Add(driver);
                }
                else
                {
                    _positionManager?.UpdateDriverLocationForId(driver, index);
                    DeleteConnection(driver);
                    _drawObjectsList.Add(driver);
                }
            }
        }

        /// <summary>
        /// Only connections with Id 1 or the OPC Id get a label. A None connection is labelled
        /// "LAN" and placed at its second point moved down 4; LAN and USB use the second point
        /// moved down 2; all other types use the first point moved down 2.
        /// </summary>
        private void AddNameForConnection(SystemArchitectureTools.ConnectionModel connection)
        {
            if (connection != null)
            {
                if (connection.Id == 1 || connection.Id == OpcUniqueDrawingId)
                {
                    var textObject = new TextObjectModel
                    {
                        Id = connection.Id,
                        DisplayName = connection.ConnectionType.ToString()
                    };

                    switch (connection.ConnectionType)
                    {
                        case ConnectionPortType.None:
                            textObject.DisplayName = ConnectionPortType.LAN.ToString();
                            var point = connection.ConnectionPoints[1];
                            textObject.Xposition = point.X;
                            textObject.Yposition = point.Y + 4;
                            break;
                        case ConnectionPortType.LAN:
                        case ConnectionPortType.USB:
                            point = connection.ConnectionPoints[1];
                            textObject.Xposition = point.X;
                            textObject.Yposition = point.Y + 2;
                            break;
                        default:
                            point = connection.ConnectionPoints[0];
                            textObject.Xposition = point.X;
                            textObject.Yposition = point.Y + 2;
                            break;
                    }

                    _drawObjectsList.Add(textObject);
                }
            }
        }

        /// <summary>
        /// Matches on both Id and device type, since the same Id could belong to objects of
        /// different kinds.
        /// </summary>
        private bool CheckItemExists(int id, DeviceType objType)
        {
            return _drawObjectsList.Any(x => x.Id == id && x.DeviceObjectType == objType);
        }

        /// <summary>
        /// Removes only the first connection whose port type and Id match the driver's port type
        /// and ConnectionId, along with its label.
        /// </summary>
        private void DeleteConnection(DriverModel driver)
        {
            var connection = _drawObjectsList.OfType<SystemArchitectureTools.ConnectionModel>().FirstOrDefault(x =>
                x.ConnectionType == driver.PortType && x.Id == driver.ConnectionId);
            if (connection != null)
            {
                DeleteNameForConnection(connection);
                _drawObjectsList.Remove(connection);
            }
        }

        /// <summary>
        /// The driver is removed first and then its connection is searched for by ConnectionId, the
        /// Connection device type and the driver's port type; ToList takes a snapshot before the
        /// list is changed.
        /// </summary>
        private void DeleteDriverAndConnection(DriverModel selectedItem)
        {
            if (selectedItem != null)
            {
                _drawObjectsList.Remove(selectedItem);
                var _connection = _drawObjectsList.Where(x =>
                        x.Id == selectedItem.ConnectionId && x.DeviceObjectType == DeviceType.Connection)
                    .ToList().OfType<SystemArchitectureTools.ConnectionModel>().FirstOrDefault(x =>
                        x.ConnectionType == selectedItem.PortType);
                if (_connection != null)
                {
                    DeleteNameForConnection(_connection);
                    _drawObjectsList.Remove(_connection);
                }
            }
        }

        private void DeleteNameForConnection(SystemArchitectureTools.ConnectionModel connection)
        {
            if (connection != null)
                if (connection.Id == 1)
                {
                    var textObject = _drawObjectsList.OfType<TextObjectModel>()
                        .FirstOrDefault(x => x.Id == connection.Id && x.DisplayName == connection.ConnectionType.ToString());
                    if (textObject != null)
                        _drawObjectsList.Remove(textObject);
                }
                else if (connection.Id == OpcUniqueDrawingId)
                {
                    var textObject = _drawObjectsList.OfType<TextObjectModel>()
                        .FirstOrDefault(x => x.Id == connection.Id && x.DisplayName == ConnectionPortType.LAN.ToString());
                    if (textObject != null)
                        _drawObjectsList.Remove(textObject);
                }
        }

        /// <summary>
        /// Requires SelectedClientModel and _positionManager to be set; the client is added first,
        /// then the label and then the connection built from the client's position.
        /// </summary>
        private void DrawOpcTarget()
        {
            _drawObjectsList.Add(SelectedClientModel);

            var _connection = _positionManager.GetOpc_Connection(SelectedClientModel);
            AddNameForConnection(_connection);
            _drawObjectsList.Add(_connection);
        }

        /// <summary>
        /// On a port name change the same DriverModel instance is reused: it is removed together
        /// with its old connection, given the new port type, re-added, and then ReDrawTopology lays
        /// out every driver again so slots and connections match the new grouping.
        /// </summary>
        private void Driver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //When Driver port name changes, update the Port type
            if (e.PropertyName.Equals("PortName", StringComparison.OrdinalIgnoreCase))
            {
                if (sender is IDriver driver)
                {
                    //Remove the existing Driver Object
                    if (_drawObjectsList.FirstOrDefault(x => x.Id == driver.ID && x.DeviceObjectType ==
                                                             DeviceType.Driver) is DriverModel driverObject)
                    {
                        //Remove the existing Driver Object and connection objects from the Ssytem Architecture Port type
                        DeleteDriverAndConnection(driverObject);
                        //Update the latest Port Type in Driver object
                        driverObject.PortType = GetPortType(driver.PortName);
                        _drawObjectsList.Add(driverObject);
                        //Redraw connection between Driver and Target
                        ReDrawTopology();
                    }
                }
            }
        }

        /// <summary>
        /// A null driver or missing list ends processing of all remaining new items, not just the
        /// current one; drivers already drawn under the same ID are skipped.
        /// </summary>
        private void Drivers_AddedCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.NewItems)
            {
                var driver = item as IDriver;
                if (driver == null || _drawObjectsList == null)
                    return;
                if (_drawObjectsList.FirstOrDefault(x => x.Id == driver.ID && x.DeviceObjectType == DeviceType.Driver) ==
                    null)
                {
                    SetDriverDetails(driver);
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset change nothing in the drawing.
        /// </summary>
        private void Drivers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                Drivers_AddedCollectionChanged(e);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                Drivers_RemovedCollectionChanged(e);
            }
        }

        /// <summary>
        /// Each removed driver that is drawn triggers a separate ReDrawTopology, so removing
        /// several drivers at once relays them out once per driver.
        /// </summary>
        private void Drivers_RemovedCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            foreach (var driver in e.OldItems.OfType<IDriver>())
            {
                if (_drawObjectsList.FirstOrDefault(x => x.Id == driver.ID && x.DeviceObjectType ==
                                                         DeviceType.Driver) is DriverModel selectedItem)
                {
                    //Remove the existing Driver Object and connection objects from the Ssytem Architecture
                    DeleteDriverAndConnection(selectedItem);
                    //Redraw connection between Driver and Target
                    ReDrawTopology();
                }
            }
        }

        /// <summary>
        /// Uses case-sensitive substring checks in a fixed order, so the first match wins: a name
        /// containing both "Ethernet" and "COM1" maps to LAN. Null or empty names give None, and
        /// names matching none of the checks give Undefined.
        /// </summary>
        private ConnectionPortType GetPortType(string portName)
        {
            if (string.IsNullOrEmpty(portName))
                return ConnectionPortType.None;
            if (portName.Contains("Ethernet"))
                return ConnectionPortType.LAN;
            if (portName.Contains("COM1"))
                return ConnectionPortType.COM1;
            if (portName.Contains("COM2"))
                return ConnectionPortType.COM2;
            if (portName.Contains("USB"))
                return ConnectionPortType.USB;
            if (portName.Contains("None"))
                return ConnectionPortType.None;
            return ConnectionPortType.Undefined;
        }

        /// <summary>
        /// Falls back to the series name when the model display name is null or empty.
        /// </summary>
        private string GetTargetInfoModelDisplayName(ITargetDeviceInfo targetInfo)
        {
            if (string.IsNullOrEmpty(targetInfo.ModelDisplayName))
                return targetInfo.SeriesName;
            return targetInfo.ModelDisplayName;
        }

        /// <summary>
        /// True only for connection and driver models; everything else, such as the target, OPC
        /// client or labels, is outside the driver area.
        /// </summary>
        private bool IsConnectionInDriverArea(IDrawObject item)
        {
            if (item is SystemArchitectureTools.ConnectionModel || item is DriverModel) return true;
            return false;
        }

        /// <summary>
        /// The client model is built whenever target device info exists, but it is drawn only when
        /// EnableOPCSetting is true and no OPC client is already in the list. Its coordinates come
        /// from _positionManager, so LoadSelectedTarget must have run first.
        /// </summary>
        private void LoadOpcTarget()
        {
            if (Target?.Properties["OPCSettings"] is IPropertyCollectionCore opcCollection)
            {
                if (opcCollection.FirstOrDefault(x => x.Name == "EnableOPCSetting")?.Value is
                    BoolValue enableopcValue)
                {
                    IsOpcEnable = enableopcValue.Value;
                    if (Target?.TargetDeviceInfo != null)
                    {
                        var targetInfo = Target.TargetDeviceInfo;
                        SelectedClientModel = new OpcClientModel
                        {
                            ModelName = targetInfo.Model,
                            DisplayName = "OPC Clients",
                            DeviceObjectType = DeviceType.OpcClient,
                            Id = OpcUniqueDrawingId,
                            Xposition = _positionManager.GetOpc_LeftPosition(),
                            Yposition = _positionManager.GetOpc_TopPosition(OpcUniqueDrawingId)
                        };
                        if (IsOpcEnable && !CheckItemExists(OpcUniqueDrawingId, DeviceType.OpcClient))
                        {
                            DrawOpcTarget();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null entry in the driver collection stops loading of the drivers that follow it.
        /// </summary>
        private void LoadSelectedDrivers()
        {
            //Update Selected Drivers
            if (_driverService?.Drivers != null)
                foreach (var driverItem in _driverService.Drivers)
                {
                    if (driverItem == null)
                        return;
                    SetDriverDetails(driverItem);
                }
        }

        /// <summary>
        /// A new position manager is created for each loaded target, and the target is placed at
        /// that manager's TargetLeft and TargetTop before any drivers are laid out.
        /// </summary>
        private void LoadSelectedTarget()
        {
            //Get DriverInfo from target
            if (Target?.TargetDeviceInfo != null)
            {
                var targetInfo = Target.TargetDeviceInfo;
                SelectedTargetModel = new TargetModel(Target)
                {
                    ModelName = targetInfo.Model,
                    DisplayName = GetTargetInfoModelDisplayName(TargetInfo),
                    TargetType = targetInfo.TargetType,
                    SeriesName = targetInfo.SeriesName,
                    SeriesCode = targetInfo.SeriesCode,
                    DeviceObjectType = DeviceType.Target,
                    Id = TargetUniqueDrawingId
                };
                //Get Position for Target
                _positionManager = new Converter.PositionAndConnectionManager();
                SelectedTargetModel.Xposition = _positionManager.TargetLeft;
                SelectedTargetModel.Yposition = _positionManager.TargetTop;
                _drawObjectsList.Add(SelectedTargetModel);
            }
        }

        /// <summary>
        /// Enabling OPC while no client is drawn either builds and draws the client through
        /// LoadOpcTarget or redraws the existing model. Any other case goes to
        /// RemoveOpcClientWithConnection, which removes something only when both the client and its
        /// connection are present.
        /// </summary>
        private void OpcSettings_PropertyChanged(IProperty OpcClient)
        {
            if (OpcClient != null)
                if (OpcClient.Value is BoolValue enableopcValue)
                {
                    if (enableopcValue.Value && !CheckItemExists(OpcUniqueDrawingId, DeviceType.OpcClient))

                    {
                        if (SelectedClientModel == null)
                            LoadOpcTarget();
                        else
                            DrawOpcTarget();
                    }
                    else
                    {
                        RemoveOpcClientWithConnection();
                    }
                }
        }

        /// <summary>
        /// Works on a ToList snapshot because removing drivers changes _drawObjectsList. Groups are
        /// re-added in the order COM1, COM2, Undefined, LAN, USB, None, and slot numbering starts
        /// again at 1 in each group. For example, two COM1 drivers and one LAN driver give COM1
        /// slots 1 and 2 without connections, then the LAN driver alone with a connection and a
        /// label.
        /// </summary>
        private void ReDrawTopology()
        {
            var comAreaDriverList = RemoveComAreaDriversAndConnections(_drawObjectsList.ToList());

            var driversCom1 = comAreaDriverList.Where(x => x.PortType == ConnectionPortType.COM1).ToList();
            var driversCom2 = comAreaDriverList.Where(x => x.PortType == ConnectionPortType.COM2).ToList();
            var driversUsb = comAreaDriverList.Where(x => x.PortType == ConnectionPortType.USB).ToList();
            var driversLan = comAreaDriverList.Where(x => x.PortType == ConnectionPortType.LAN).ToList();
            var driversNone = comAreaDriverList.Where(x => x.PortType == ConnectionPortType.None).ToList();
            var driversUndefined = comAreaDriverList.Where(x => x.PortType == ConnectionPortType.Undefined).ToList();


            // Resetting these tops makes COM driver stacking restart from the top on every redraw
            // instead of continuing below the previous layout.
            _positionManager.LastCom1DriverTop = 0;
            _positionManager.LastCom2DriverTop = 0;

            AddDriverObjects(driversCom1);
            AddDriverObjects(driversCom2);
            AddDriverObjects(driversUndefined);
            AddDriverObjects(driversLan);
            AddDriverObjects(driversUsb);
            AddDriverObjects(driversNone);
        }

        /// <summary>
        /// IsBusy is set before the work is queued. StartNew with an async lambda returns a Task
        /// wrapping the inner task, and neither is awaited, so Refresh returns at once and IsBusy
        /// goes back to false from the background task after all three sizes are calculated.
        /// </summary>
        private void Refresh()
        {
            IsBusy = true;

            Task.Factory.StartNew<Task>(async () =>
            {
                await CalculateDbSize();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Iterates over the caller's copy while removing from the field, and returns the removed
        /// driver models so they can be re-added in their new grouping.
        /// </summary>
        private List<DriverModel> RemoveComAreaDriversAndConnections(List<IDrawObject> drawObjectsList)
        {
            var selectedObj = new List<DriverModel>();
            if (_drawObjectsList == null)
                return selectedObj;

            foreach (var item in drawObjectsList)
            {
                if (item is DriverModel model && IsConnectionInDriverArea(model))
                {
                    var driver = model;
                    DeleteDriverAndConnection(driver);
                    selectedObj.Add(driver);
                }
            }

            return selectedObj;
        }

        /// <summary>
        /// Takes the first OPC client and the first connection with the OPC Id; both are removed
        /// only when both exist, and then the label whose text is "LAN" is removed as well.
        /// </summary>
        private void RemoveOpcClientWithConnection()
        {
            var opcModel = _drawObjectsList.FirstOrDefault(x => x.DeviceObjectType == DeviceType.OpcClient);
            var connectionModel = _drawObjectsList.FirstOrDefault(x =>
                x.Id == OpcUniqueDrawingId && x is SystemArchitectureTools.ConnectionModel);
            if (opcModel != null && connectionModel != null)
            {
                _drawObjectsList.Remove(opcModel);
                _drawObjectsList.Remove(connectionModel);
                DeleteNameForConnection(connectionModel as SystemArchitectureTools.ConnectionModel);
            }
        }

        /// <summary>
        /// Attaches Driver_PropertyChanged on every call, even when the driver is already drawn,
        /// and only then checks for an existing model. A new model triggers a full ReDrawTopology
        /// so it lands in its port group.
        /// </summary>
        private void SetDriverDetails(IDriver driverItem)
        {
            driverItem.PropertyChanged += Driver_PropertyChanged;

            if (!CheckItemExists(driverItem.ID, DeviceType.Driver))
            {
                var driver = new DriverModel(driverItem)
                {
                    DisplayName = driverItem.Name,
                    ModelName = driverItem.ModuleName,
                    DriverInternalName = driverItem.InternalName,
                    DriverName = driverItem.Name,
                    DeviceObjectType = DeviceType.Driver,
                    Id = driverItem.ID,
                    InternalName = driverItem.InternalName,
                    PortType = GetPortType(driverItem.PortName)
                };
                _drawObjectsList.Add(driver);
                ReDrawTopology();
            }
        }

        /// <summary>
        /// Each target device change updates the target's label, using SelectedTargetModel cast to
        /// TargetModel, and then recomputes the database sizes.
        /// </summary>
        private void SubscribeAndUpdateTargetUi()
        {
            _eventAggregator.GetEvent<TargetDeviceChangedEvent>().Subscribe(async targetInfo =>
            {
                ((TargetModel) SelectedTargetModel).DisplayName = GetTargetInfoModelDisplayName(targetInfo);
                await CalculateDbSize();
            });
        }

        private void SubscribeVariableImportEvents()
        {
            _variableImportEventSubscriptions = new List<IEventSubscriptionToken>();
        }

        /// <summary>
        /// Reacts only to the dotted property path for the OPC enable flag, looks up the
        /// EnableOPCSetting entry inside OPCSettings, and passes it on, possibly null, to
        /// OpcSettings_PropertyChanged.
        /// </summary>
        private void Target_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("OPCSettings.EnableOPCSetting", StringComparison.OrdinalIgnoreCase))
            {
                if (sender is ITarget target)
                    if (target.Properties["OPCSettings"] is IPropertyCollectionCore opcSettings)
                    {
                        var OpcClient =
                            opcSettings.FirstOrDefault(x => x.Name == "EnableOPCSetting");
                        OpcSettings_PropertyChanged(OpcClient);
                    }
            }
        }

        #endregion

        /// <summary>
        /// Activating the tab restarts the database size calculation.
        /// </summary>
        public void Active()
        {
            Refresh();
        }

        /// <summary>
        /// Clears the category, selected objects and presentation properties of the shared
        /// selection view model, so no object stays selected when this view gets focus.
        /// </summary>
        public void Focus()
        {
            if (_selectedObjectViewModel != null)
            {
                _selectedObjectViewModel.CategoryInfo = null;
                _selectedObjectViewModel.SelectedObjectModels = null;
                _selectedObjectViewModel.PresentationProperties = null;
            }
        }
    }
}
