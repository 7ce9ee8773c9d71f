/*
 * Builds the device topology picture and controls how it is zoomed. RefreshViewAsync reads the
 * current project's store and fills a fresh collection with drawable items: the target, optional
 * OPC UA and web client nodes, drivers and accessories. ReDrawTopology then adds connection lines
 * and port labels, and RemoveEmptyArea shifts everything so it starts at the origin. The finished
 * collection is published through DrawObjectsList. LoadSelectedTargetAsync creates the
 * PositionAndConnectionManager that every later layout step reads, so it must run first. Zoom
 * state (scale, fit mode, canvas and viewport sizes) is kept consistent through SetZoom, which
 * derives the viewport from canvas times scale.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.Events;
    using Bellero.Core.Localization;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Shared.Extensions;
    using Bellero.Shared.Helpers;
    using Bellero.UI.Shared.Common;

    using Domain.Core.AccessoryManagement;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;

    using Prism.Commands;

    #endregion

    /// <summary>
    /// view model for the device topology view
    /// </summary>
    public class TopologyViewModel : BindableBase
    {
        #region Constants and Fields

        /// <summary>
        /// Shared Id for the OPC UA, web client and web viewer nodes and their lines.
        /// DeleteNameForConnection matches on this value to find their labels.
        /// </summary>
        private const int OpcUniqueDrawingId = -2;
        /// <summary>
        /// Id given to the target item. It keeps the target apart from drivers and accessories,
        /// which take their Ids from the store.
        /// </summary>
        private const int TargetUniqueDrawingId = -1;
        /// <summary>
        /// A scale of 1 draws the canvas at its own size, so the viewport equals the canvas.
        /// </summary>
        private const double InitialScaleValue = 1;

        /// <summary>
        /// The OPC property full name
        /// </summary>
        internal const string OpcPropertyName = "OPCSettings.EnableOPCSetting";

        /// <summary>
        /// The Web server property full name
        /// </summary>
        private const string WebServerPropertyFullName = "WebFunction.WebServerEnable";

        /// <summary>
        /// The Web viewer property full name
        /// </summary>
        private const string WebViewerPropertyFullName = "WebFunction.WebViewerEnable";

        /// <summary>
        /// The Web server edit property full name
        /// </summary>
        private const string WebServerEditPropertyFullName = "WebFunction.WebServer.SecuritySetting";

        /// <summary>
        /// The Web viewer edit property full name
        /// </summary>
        private const string WebViewerEditPropertyFullName = "WebFunction.WebViewer.SecuritySetting";

        /// <summary>
        /// Receives the NavigateToViewEventArgs that NavigateToView publishes when an item is
        /// opened.
        /// </summary>
        private readonly IEventManager _eventManager;

        private readonly IServiceClientFactory _serviceClientFactory;

        /// <summary>
        /// Source of the target's property values. RefreshViewAsync reads them to decide whether
        /// the OPC UA and web nodes are drawn.
        /// </summary>
        private readonly ISourceInfoProviderFactory _sourceInfoProviderFactory;

        private readonly IUIServiceProvider _uiServiceProvider;

        /// <summary>
        /// Current zoom factor. SetZoom keeps it within MinZoomValue..MaxZoomValue.
        /// </summary>
        private double _selectedScaleValue = InitialScaleValue;

        private ObservableCollection<SavItem> _drawObjectsList;

        /// <summary>
        /// Replaced on every refresh by LoadSelectedTargetAsync. Every later layout step reads it,
        /// and LoadOpcTarget and ReDrawTopology dereference it without a null check, so they need a
        /// completed target load first.
        /// </summary>
        private PositionAndConnectionManager _positionManager;
        /// <summary>
        /// Optional view behaviour set through SetBehavior. Calls on it are null-conditional, so no
        /// scroll reset happens until a view supplies one.
        /// </summary>
        private ScrollRestBehavior _scrollRestBehavior;
        private const string DeviceInfoFolder = "DeviceInfo";
        /// <summary>
        /// Supplies localized series and driver names from the DeviceInfo folder. They replace a
        /// driver's stored manufacturer and module name when found.
        /// </summary>
        private readonly DriverCustomLocalizationTextProvider _textProvider;
        /// <summary>
        /// These display names decide which editor property GetPropertyPropertyFullName returns.
        /// They must match the names given to the items built in the Load methods.
        /// </summary>
        private const string WebServerDisplayName = "Web Clients";
        private const string OpcDisplayName = "OPC UA Clients";
        private const string UsbBarcodeReader = "USBBarcodeReader";
        private const string WebViewerDisplayName = "Web Viewer Clients";
        /// <summary>
        /// Zoom limits used by SetZoom. For example, a request of 2.5 is stored as 2 and a request
        /// of 0.05 as 0.1.
        /// </summary>
        private const double MinZoomValue = 0.1;
        private const double MaxZoomValue = 2;
        /// <summary>
        /// Device info client bound to the current project store. It is passed to DriverHelper to
        /// work out a driver's supported ports and localized names.
        /// </summary>
        private readonly IDeviceInfo _deviceInfo;

        /// <summary>
        /// Gets the reset zoom command.
        /// </summary>
        /// <value>The reset zoom command.</value>
        public DelegateCommand<object> ZoomResetCommand { get; set; }

        public DelegateCommand<object> ZoomCommand { get; set; }

        /// <summary>
        /// All four sizes start at 3000, and Clear restores the same values. With the initial scale
        /// of 1, viewport and canvas therefore agree from the start.
        /// </summary>
        private double _viewPortWidth = 3000;
        private double _viewPortHeight = 3000;
        private double _canvasWidth = 3000;
        private double _canvasHeight = 3000;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TopologyViewModel" /> class.
        /// </summary>
        /// <param name="serviceClientFactory">The service client factory.</param>
        /// <param name="uiServiceProvider">The ui service provider</param>
        /// <param name="domainServiceProvider">The domain service provider.</param>
        /// <exception cref="ArgumentNullException">serviceClientFactory</exception>
        /// <exception cref="ArgumentNullException">domainServiceProvider</exception>
        public TopologyViewModel(
            IServiceClientFactory serviceClientFactory,
            [NotNull] IUIServiceProvider uiServiceProvider,
            IDomainServiceProvider domainServiceProvider)
        {
            // A null uiServiceProvider, serviceClientFactory or domainServiceProvider throws
            // ArgumentNullException before any field is used.
            this._uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            this._serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            if (domainServiceProvider == null)
            {
                throw new ArgumentNullException("domainServiceProvider");
            }

            this._drawObjectsList = new ObservableCollection<SavItem>();
            this._eventManager = uiServiceProvider.Resolve<IEventManager>();
            this._sourceInfoProviderFactory = domainServiceProvider.GetService<ISourceInfoProviderFactory>();

            this.NavigateTo = new DelegateCommand<SavItem>(this.NavigateToView);
            // The lambda ignores the clicked item. Editing the target does not depend on which
            // item was used.
            this.OnEditTarget = new DelegateCommand<SavItem>(obj => this.OnEditTargetChange());
            this.ZoomCommand = new DelegateCommand<object>(this.PerformZoom);
            // Reset zoom does not return to scale 1; it switches to fit-to-screen mode.
            this.ZoomResetCommand = new DelegateCommand<object>(_ => this.PerformFitToScreen());

            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            // When no project is open, the store Id falls back to Guid.Empty.
            var storeInfo = new StoreInfo { StoreId = appEnvService.CurrentProjectId ?? Guid.Empty };

            this._deviceInfo = this._serviceClientFactory.GetInstance<IDeviceInfo>(storeInfo);
            var deviceInfoPath = Path.Combine(appEnvService.BelleRoDataPath, DeviceInfoFolder);
            this._textProvider = new DriverCustomLocalizationTextProvider(deviceInfoPath);
        }

        /// <summary>
        ///     Gets or sets the navigate to command
        /// </summary>
        public DelegateCommand<SavItem> NavigateTo { get; set; }

        public DelegateCommand<SavItem> OnEditTarget { get; set; }

        /// <summary>
        /// Gets or sets the draw objects list
        /// </summary>
        public ObservableCollection<SavItem> DrawObjectsList
        {
            get => this._drawObjectsList;

            set => this.SetProperty(ref this._drawObjectsList, value);
        }


        /// <summary>
        /// Assigning a scale, for example from a zoom control, goes through SetZoom with
        /// resetFitToScreen set to true. A manual zoom therefore leaves fit mode.
        /// </summary>
        public double SelectedScaleValue
        {
            get => this._selectedScaleValue;

            set => SetZoom(value, true);
        }

        #endregion

        /// <summary>
        /// Returns the view to its initial state. The zoom reset to 1 runs first, using the current
        /// canvas size. Resetting the canvas to 3000 afterwards calls ResetZoom again if the size
        /// changed, so the viewport ends at 3000 x 3000.
        /// </summary>
        public void Clear()
        {
            SetZoom(InitialScaleValue, true);

            IsFitToScreen = false;
            this.DrawObjectsList.Clear();
            this.ViewPortWidth = 3000;
            this.ViewPortHeight = 3000;
            this.CanvasWidth = 3000;
            this.CanvasHeight = 3000;
        }

        private double _actualWidth;
        private double _actualHeight;

        /// <summary>
        /// Plain values without change notification. They hold the visible area reported by the
        /// view and are read only by PerformFitToScreen.
        /// </summary>
        public double ActualWidth
        {
            get => _actualWidth;
            set => _actualWidth = value;
        }

        public double ActualHeight
        {
            get => _actualHeight;
            set => _actualHeight = value;
        }

        /// <summary>
        /// When true, a resize or a canvas size change re-fits the drawing instead of keeping the
        /// current scale.
        /// </summary>
        public bool IsFitToScreen
        {
            get;
            set;
        }

        /// <summary>
        /// Called by the view when its visible area changes. In fit mode the scale is recomputed
        /// straight away, so the drawing keeps filling the new area.
        /// </summary>
        public void SetActualSize(double width, double height)
        {
            this.ActualWidth = width;
            this.ActualHeight = height;

            if (IsFitToScreen)
                PerformFitToScreen();
        }

        public double ViewPortWidth
        {
            get => _viewPortWidth;
            set => SetProperty(ref _viewPortWidth, value);
        }

        public double ViewPortHeight
        {
            get => _viewPortHeight;
            set => SetProperty(ref _viewPortHeight, value);
        }

        /// <summary>
        /// A changed canvas size calls ResetZoom so the viewport follows the new size. Setting the
        /// same value again does nothing, because SetProperty returns false.
        /// </summary>
        public double CanvasWidth
        {
            get => _canvasWidth;
            set
            {
                if (SetProperty(ref _canvasWidth, value))
                {
                    ResetZoom();
                }
            }
        }

        /// <summary>
        /// In fit mode the scale is recomputed for the new canvas. Otherwise the current scale is
        /// kept and only the viewport is recalculated. The fit branch returns early because
        /// PerformFitToScreen already resets the scroll position.
        /// </summary>
        private void ResetZoom()
        {
            if (IsFitToScreen)
            {
                PerformFitToScreen();
                return;
            }
            else
            {
                // Maintain zoom.
                SetZoom(_selectedScaleValue, false);
            }

            _scrollRestBehavior?.ResetScroll();
        }

        public double CanvasHeight
        {
            get => _canvasHeight;
            set
            {
                if (SetProperty(ref _canvasHeight, value))
                {
                    ResetZoom();
                }
            }
        }

        /// <summary>
        /// Clamps the requested scale, stores it, and derives the viewport from it. Example: canvas
        /// 3000 x 2000 at scale 0.5 gives a viewport of 1500 x 1000. resetFitToScreen is false only
        /// for calls that must keep fit mode, which are PerformFitToScreen and ResetZoom.
        /// </summary>
        private void SetZoom(double percentage, bool resetFitToScreen)
        {
            if (DoubleUtil.LessThan(percentage, MinZoomValue))
                percentage = MinZoomValue;

            if (DoubleUtil.GreaterThan(percentage, MaxZoomValue))
                percentage = MaxZoomValue;

            SetProperty(ref _selectedScaleValue, percentage, nameof(SetZoom));
            if (resetFitToScreen)
                IsFitToScreen = false;

            ViewPortWidth = CanvasWidth * percentage;
            ViewPortHeight = CanvasHeight * percentage;
            // Raised explicitly so bindings see the clamped value, which can differ from the value
            // that was requested.
            OnPropertyChanged(nameof(SelectedScaleValue));
        }

        private void PerformZoom(object value)
        {
            // The command parameter must be a boxed double, because the cast does not convert
            // other numeric types.
            SetZoom((double)value, true);
        }

        /// <summary>
        /// Picks the larger scale at which the whole canvas still fits in both directions. Example:
        /// visible area 1500 x 900 on a 3000 x 3000 canvas gives min(0.5, 0.3) = 0.3. A visible
        /// area that was never reported is 0 wide, and its scale of 0 is raised to 0.1 by SetZoom.
        /// </summary>
        public void PerformFitToScreen()
        {
            IsFitToScreen = true;
            var percentage = Math.Min(ActualWidth / CanvasWidth, ActualHeight / CanvasHeight);

            // Passing false keeps IsFitToScreen set, so later resizes continue to re-fit.
            SetZoom(percentage, false);
            _scrollRestBehavior?.ResetScroll();
        }

        #region Methods
        /// <summary>
        /// Shows the target change dialog. Only when the dialog reports that the target was changed
        /// is the selection refreshed, so the property view shows the new target.
        /// </summary>
        private async Task OnEditTargetChange()
        {
            var factory = _uiServiceProvider.Resolve<IServiceClientFactory>();
            var targetService = factory.GetInstance<ITargetService>();
            if (await TargetInfoPropertyEditorItem.ShowTargetChangeDialogAndChangeTarget().ConfigureAwait(true))
            {
                await RefreshPIonTargetEditAsync(targetService).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Refreshes the target explorer view.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        private static async Task RefreshPIonTargetEditAsync(ITargetService targetService)
        {
            // The selection is cleared first so the property view drops the old target before the
            // current one is selected.
            AppContextProvider.SelectionContext.Clear();
            var currentTarget = await targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            var selectedObjectArgs = new SelectedObjectArgs
            {
                SelectedObjects = new List<PropertyObject> { currentTarget },
                PropertyDisplayOptions = new PropertyDisplayOptions { ShowDescriptionProperty = false }
            };
            AppContextProvider.SelectionContext.Select(selectedObjectArgs);
        }

        /// <summary>
        /// Navigates to view based on the selection
        /// </summary>
        /// <param name="savItem">The SavItem</param>
        private void NavigateToView(SavItem savItem)
        {
            // Item1 is the name of the view to open and Item2 identifies the object inside it. The
            // Item2 check guards the case where no identifier is returned.
            var objIdentifier = GetObjectIdentifier(savItem);
            var viewName = objIdentifier.Item1;
            var navigateToModel = objIdentifier.Item2;
            var openObjOption = new NavigateToViewEventArgs(viewName);
            if (navigateToModel != null)
            {
                openObjOption.ObjectsToNavigate.Add(navigateToModel);
            }

            // open selected object in appropriate editor
            this._eventManager.Publish(openObjOption);
        }

        /// <summary>
        /// Maps a clicked item to a view and an object identifier. Target and OPC/web nodes open
        /// the target explorer, the nodes with a focused property. Drivers and accessories are
        /// identified by UniqueId. Any other type, such as the Text labels, and drivers or
        /// accessories that are not ConnectedDevicesModel, throw NotSupportedException.
        /// </summary>
        private static Tuple<string, NavigationObjectIdentifier> GetObjectIdentifier(SavItem savItem)
        {
            switch (savItem.Type)
            {
                case DeviceType.Target:
                    return Tuple.Create("TargetExplorer", new NavigationObjectIdentifier(ObjectType.Target));
                case DeviceType.OpcClient:
                    return Tuple.Create(
                        "TargetExplorer",
                        new NavigationObjectIdentifier(ObjectType.Target, propertyFullName: GetPropertyPropertyFullName(savItem)));
                case DeviceType.Driver:
                    if (savItem is ConnectedDevicesModel drivers)
                    {
                        return Tuple.Create(
                            "DriverExplorer",
                            new NavigationObjectIdentifier(ObjectType.Driver, uniqueId: drivers.UniqueId));
                    }

                    throw new NotSupportedException("Invalid Device Type");
                case DeviceType.Accessory:
                    if (savItem is ConnectedDevicesModel accessory)
                    {
                        return Tuple.Create(
                            "AccessoryEditor",
                            new NavigationObjectIdentifier(
                                        ObjectType.Accessory,
                                        uniqueId: accessory.UniqueId,
                                        propertyFullName: GetPropertyPropertyFullName(savItem)));
                    }

                    throw new NotSupportedException("Invalid Device Type");

                default:
                    throw new NotSupportedException("Invalid Device Type");
            }
        }

        /// <summary>
        /// Chooses the property to focus from the item's display name. OPC UA points to its enable
        /// flag, and the web nodes to their security settings. The USB barcode reader name is
        /// passed on as it is. Any other name gives null, so no property is focused.
        /// </summary>
        private static string GetPropertyPropertyFullName(SavItem savItem)
        {
            switch (savItem.DisplayName)
            {
                case OpcDisplayName:
                    return OpcPropertyName;
                case WebServerDisplayName:
                    return WebServerEditPropertyFullName;
                case WebViewerDisplayName:
                    return WebViewerEditPropertyFullName;
                case UsbBarcodeReader:
                    return UsbBarcodeReader;
                default:
                    return null;
            }
        }

        /// <summary>
        ///     Refreshes the view.
        /// </summary>
        /// <param name="storeInfo">The store information.</param>
        public async Task RefreshViewAsync(StoreInfo storeInfo)
        {
            // The picture is built in a local collection and published once at the end. Bindings
            // therefore see one replacement rather than every single add.
            var drawObjectsList = new ObservableCollection<SavItem>();
            var sourceInfoProvider = this._sourceInfoProviderFactory.GetSourceInfoProvider(ObjectType.Target, storeInfo);
            var propValues = await sourceInfoProvider.GetPropertyValuesAsync(null).ConfigureAwait(true);
            // Only the first property set is used. A missing set is null, and each Load method
            // checks for that, so no OPC or web nodes are drawn.
            var propInfoCollection = propValues.FirstOrDefault();
            // Must run before the other Load steps, because it creates the position manager they
            // read.
            await this.LoadSelectedTargetAsync(drawObjectsList, storeInfo).ConfigureAwait(true);
            this.LoadOpcTarget(drawObjectsList, propInfoCollection);
            this.LoadWebClientsTarget(drawObjectsList, propInfoCollection);
            this.LoadWebViewerTarget(drawObjectsList, propInfoCollection);
            await this.LoadSelectedDriversAsync(drawObjectsList, storeInfo).ConfigureAwait(true);
            await this.LoadSelectedAccessories(drawObjectsList, storeInfo).ConfigureAwait(true);
            // Lines and labels are added only after all devices are known, since the layout
            // depends on how many devices share each port.
            this.ReDrawTopology(drawObjectsList);
            RemoveEmptyArea(drawObjectsList);
            this.DrawObjectsList = drawObjectsList;
        }

        /// <summary>
        /// Moves the drawing so its leftmost and topmost items sit at 0. Example: with a minimum X
        /// of 40, an item at 140 moves to 100. The target added first keeps the list from being
        /// empty.
        /// </summary>
        private static void RemoveEmptyArea(ObservableCollection<SavItem> drawObjectsList)
        {
            AdjustPolyLinePointsToFit(drawObjectsList);

            var minX = drawObjectsList.Min(p => p.XPosition);
            var minY = drawObjectsList.Min(p => p.YPosition);
            // ReDrawTopology adds devices that are already in the list a second time. Grouping by
            // the item gives each distinct item once, so a device listed twice is shifted once,
            // not twice.
            var savItems = drawObjectsList.GroupBy(x => x).Select(x => x.Key);
            foreach (var savItem in savItems)
            {
                savItem.XPosition -= minX;
                savItem.YPosition -= minY;
            }
        }

        /// <summary>
        /// Makes each line's points relative to its own top-left corner and stores that corner as
        /// the line's position. Example: points (100,50) and (100,200) become (0,0) and (0,150),
        /// with position (100,50). RemoveEmptyArea can then shift lines like any other item.
        /// </summary>
        private static void AdjustPolyLinePointsToFit(ObservableCollection<SavItem> drawObjectsList)
        {
            var lines = drawObjectsList.OfType<ConnectionModel>();
            foreach (var line in lines)
            {
                var minX = line.ConnectionPoints.Min(p => p.X);
                var minY = line.ConnectionPoints.Min(p => p.Y);
                line.XPosition = minX;
                line.YPosition = minY;
                for (int i = 0; i < line.ConnectionPoints.Count; i++)
                {
                    line.ConnectionPoints[i] = new Point(line.ConnectionPoints[i].X - minX, line.ConnectionPoints[i].Y - minY);
                }
            }
        }

        /// <summary>
        /// Loads the selected accessories.
        /// </summary>
        /// <param name="drawObjectsList">The draw objects list</param>
        /// <param name="storeInfo">The store information.</param>
        private async Task LoadSelectedAccessories(ICollection<SavItem> drawObjectsList, StoreInfo storeInfo)
        {
            var accessoryService = this._serviceClientFactory.GetInstance<IAccessoryService>(storeInfo);
            // The filter accepts every accessory in the store.
            var accesories = await accessoryService.GetByFilterAsync<Accessory>(_ => true).ToListAsync().ConfigureAwait(true);

            foreach (var accessory in accesories)
            {
                if (accessory == null)
                {
                    continue;
                }

                // Accessories are always drawn on USB and take their Order as Id.
                var accessoryItem = new ConnectedDevicesModel
                {
                    DisplayName = accessory.Name,
                    PortType = ConnectionPortType.USB,
                    Id = accessory.Order,
                    Type = DeviceType.Accessory,
                    UniqueId = accessory.UniqueId
                };
                drawObjectsList.Add(accessoryItem);
            }
        }

        /// <summary>
        /// Loads the selected driver
        /// </summary>
        /// <param name="drawObjectsList">The draw objects list</param>
        /// <param name="storeInfo">The storeInfo</param>
        private async Task LoadSelectedDriversAsync(ObservableCollection<SavItem> drawObjectsList, StoreInfo storeInfo)
        {
            var driverService = this._serviceClientFactory.GetInstance<IDriverService>(storeInfo);
            // Every driver in the store is read. For each one, the support check, port lookup,
            // name lookup and equipment count are awaited one after another.
            var drivers = await driverService.GetByFilterAsync<Driver>(_ => true).ToListAsync().ConfigureAwait(true);
            var targetService = this._serviceClientFactory.GetInstance<ITargetService>(storeInfo);
            foreach (var driverItem in drivers)
            {
                var isDriverSupported = await driverService.IsDriverSupported(driverItem.InternalName).ConfigureAwait(true);
                var supportedPorts = await DriverHelper.GetSupportedPorts(driverItem, targetService, this._deviceInfo).ConfigureAwait(true);
                var (seriesName, driverName) = await DriverHelper.GetLocalizedSeriesAndDriverDisplayName(this._deviceInfo, driverService, driverItem, this._textProvider).ConfigureAwait(true);
                // A driver is drawn unconnected (None) if it is unsupported, has no port name, or
                // its port name contains none of the supported port strings. Example: supported
                // {"COM1","Ethernet"} with port "COM1 (RS-232)" matches, and GetPortType returns
                // COM1.
                var connectedDevicesModel = new ConnectedDevicesModel
                {
                    DisplayName = driverItem.Name,
                    Type = DeviceType.Driver,
                    Id = driverItem.Id,
                    PortType = !isDriverSupported || driverItem.PortName == null || !supportedPorts.Any(driverItem.PortName.Contains) ? ConnectionPortType.None : GetPortType(driverItem.PortName),
                    UniqueId = driverItem.UniqueId,
                    NoOfEquipments = await driverService.GetCountAsync<Equipment>(x => x.ParentId.Equals(driverItem.UniqueId)).ConfigureAwait(true),
                    Manufacturer = seriesName ?? driverItem.Manufacturer,
                    ModuleName = driverName ?? driverItem.ModuleName
                };
                drawObjectsList.Add(connectedDevicesModel);
            }
        }

        /// <summary>
        /// Redraws the topology.
        /// </summary>
        /// <param name="drawObjectsList">The string collection of draw objects list</param>
        private void ReDrawTopology(ICollection<SavItem> drawObjectsList)
        {
            // Groups the devices by port, then adds lines and labels for each group. The groups
            // are laid out in a fixed order: unconnected first, then COM1, COM2, additional,
            // Ethernet and USB.
            if (drawObjectsList == null)
            {
                return;
            }

            var com1List = drawObjectsList.Where(x => x.PortType == ConnectionPortType.COM1).Cast<ConnectedDevicesModel>().ToList();
            var com2List = drawObjectsList.Where(x => x.PortType == ConnectionPortType.COM2).Cast<ConnectedDevicesModel>().ToList();
            var additionalPortList = drawObjectsList.Where(x => x.PortType == ConnectionPortType.Additional).Cast<ConnectedDevicesModel>().ToList();
            var ethernetList = drawObjectsList.Where(x => x.PortType == ConnectionPortType.Ethernet).Cast<ConnectedDevicesModel>().ToList();
            var usbList = drawObjectsList.Where(x => x.PortType == ConnectionPortType.USB).Cast<ConnectedDevicesModel>().ToList();
            // The target is left out of the unconnected group, so it is never laid out as a
            // device.
            var notSupportedDeviceList = drawObjectsList.OfType<ConnectedDevicesModel>().Where(x => x.PortType == ConnectionPortType.None && x.Type != DeviceType.Target).ToList();

            // The position manager's running offsets are reset so each layout starts again from
            // the top.
            this._positionManager.LastCom1DriverTop = 0;
            this._positionManager.LastCom2DriverTop = 0;
            this._positionManager.LastInvalidDriverTop = 0;

            this.AddConnectedDeviceObjects(notSupportedDeviceList, drawObjectsList);
            this.AddConnectedDeviceObjects(com1List, drawObjectsList);
            this.AddConnectedDeviceObjects(com2List, drawObjectsList);
            this.AddConnectedDeviceObjects(additionalPortList, drawObjectsList);
            this.AddConnectedDeviceObjects(ethernetList, drawObjectsList);
            this.AddConnectedDeviceObjects(usbList, drawObjectsList);
        }


        /// <summary>
        /// Add new connection depending up on port type
        /// </summary>
        /// <param name="deviceList">The device list</param>
        /// <param name="drawObjectsList">The collection of existing drawn objects list</param>
        private void AddConnectedDeviceObjects(List<ConnectedDevicesModel> deviceList, ICollection<SavItem> drawObjectsList)
        {
            // A single device on a port gets its own connection through
            // GetConnectedDeviceConnection, unless it is unconnected. An empty group falls into
            // the multiple-device branch, where the loop does not run and nothing is added.
            if (deviceList.Count == 1)
            {
                var device = deviceList.First();
                if (device.PortType == ConnectionPortType.None)
                {
                    // An unconnected device takes slot 1 and is drawn without a line.
                    this._positionManager?.UpdateConnectedDeviceLocationForId(device, 1);
                    drawObjectsList.Add(device);
                }
                else
                {
                    var connection = this._positionManager?.GetConnectedDeviceConnection(deviceList, device);
                    drawObjectsList.Add(connection);
                    // Each line gets its label right after the line itself, and the device is
                    // added after both.
                    this.AddNameForConnection(connection, drawObjectsList);
                    drawObjectsList.Add(device);
                }
            }
            else
            {
                this.AddMultipleConnectedDeviceObjects(deviceList, drawObjectsList);
            }
        }


        /// <summary>
        /// Add new connection if it's of type Com1 or Com2
        /// </summary>
        /// <param name="deviceList">The device list to check the number of commands which share the same port</param>
        /// <param name="drawObjectsList">The collection of existing drawn objects list</param>
        private void AddMultipleConnectedDeviceObjects(List<ConnectedDevicesModel> deviceList, ICollection<SavItem> drawObjectsList)
        {
            // The index starts at 1 and is passed to the position manager as the device's slot
            // within its port group.
            for (var index = 1; index <= deviceList.Count; index++)
            {
                var device = deviceList[index - 1];
                switch (device.PortType)
                {
                    case ConnectionPortType.None:
                        this._positionManager?.UpdateConnectedDeviceLocationForId(device, index);
                        drawObjectsList.Add(device);
                        break;
                    // Devices sharing a serial port each get their own line, created from their
                    // slot number.
                    case ConnectionPortType.COM1:
                    case ConnectionPortType.COM2:
                        var connection = this._positionManager?.CreateConnection(index, device);
                        drawObjectsList.Add(connection);
                        this.AddNameForConnection(connection, drawObjectsList);
                        drawObjectsList.Add(device);
                        break;
                    // Several devices on the other port types are drawn in slots without lines.
                    // Any matching line and label are removed from the list being built.
                    default:
                        this._positionManager?.UpdateConnectedDeviceLocationForId(device, index);
                        this.DeleteConnection(device, drawObjectsList);
                        drawObjectsList.Add(device);
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes the existing connection if it exists
        /// </summary>
        /// <param name="device">The connected devices information</param>
        /// <param name="drawObjectsList">The collection of draw object list</param>
        private void DeleteConnection(ConnectedDevicesModel device, ICollection<SavItem> drawObjectsList)
        {
            // Finds a line in DrawObjectsList whose type and Id match the device's port and
            // ConnectionId. If none matches, nothing changes.
            var connection = _drawObjectsList.OfType<ConnectionModel>().FirstOrDefault(x => x.ConnectionType == device.PortType && x.Id == device.ConnectionId);
            if (connection == null)
            {
                return;
            }

            this.DeleteNameForConnection(connection, drawObjectsList);
            drawObjectsList.Remove(connection);
        }

        private void DeleteNameForConnection(ConnectionModel connection, ICollection<SavItem> drawObjectsList)
        {
            if (connection == null)
            {
                return;
            }

            // Labels carry the Id of their line, so Id and display name together find them. Id -2
            // (the OPC and web nodes) uses the "Ethernet" label text. Id 1 uses the port type
            // name. Any other Id removes nothing.
            switch (connection.Id)
            {
                case OpcUniqueDrawingId:
                    var model = _drawObjectsList.FirstOrDefault(x => x.Id == connection.Id && x.DisplayName == ConnectionPortType.Ethernet.ToString());
                    if (model == null)
                    {
                        return;
                    }

                    drawObjectsList.Remove(model);
                    break;
                case 1:
                    var savItem = _drawObjectsList.FirstOrDefault(x => x.Id == connection.Id && x.DisplayName == connection.ConnectionType.ToString());
                    if (savItem == null)
                    {
                        return;
                    }

                    drawObjectsList.Remove(savItem);
                    break;
            }
        }

        /// <summary>
        /// Gets the port type of an indivitual model
        /// </summary>
        /// <param name="portName">The port name</param>
        /// <returns>The port Type</returns>
        private static ConnectionPortType GetPortType(string portName)
        {
            // The checks run in order and the first match wins. For example, "Ethernet/COM1" gives
            // Ethernet. "COM10" contains "COM1" and gives COM1. A name that matches none of the
            // checks, such as "COM3", gives Additional.
            if (string.IsNullOrEmpty(portName))
            {
                return ConnectionPortType.None;
            }

            if (portName.Contains("Ethernet"))
            {
                return ConnectionPortType.Ethernet;
            }

            if (portName.Contains("COM1"))
            {
                return ConnectionPortType.COM1;
            }

            if (portName.Contains("COM2"))
            {
                return ConnectionPortType.COM2;
            }

            if (portName.Contains("USB"))
            {
                return ConnectionPortType.USB;
            }

            if (portName.Contains("None"))
            {
                return ConnectionPortType.None;
            }

            return ConnectionPortType.Additional;
        }


        /// <summary>
        /// Loads the OPC target.
        /// </summary>
        /// <param name="drawObjectsList">The draw objects list</param>
        /// <param name="propInfoCollection">The property information collection</param>
        private void LoadOpcTarget(ICollection<SavItem> drawObjectsList, PropertyInfoCollection propInfoCollection)
        {
            // The node is drawn only when the enable property exists, converts to bool and is
            // true. A missing or unconvertible value leaves the drawing without it.
            if (propInfoCollection != null
                && propInfoCollection.TryGetValue(OpcPropertyName, out var propInfo)
                && PrimitiveValueConverter.TryConvert(propInfo.Value, out bool opcFlag)
                && opcFlag)
            {
                // Sits at the position manager's fixed OPC spot. It shares Type OpcClient and Id
                // -2 with the web nodes, and NavigateToView tells them apart by display name.
                var opcItem = new SavItem
                {
                    DisplayName = OpcDisplayName,
                    Type = DeviceType.OpcClient,
                    Id = OpcUniqueDrawingId,
                    XPosition = this._positionManager.OPcLeftPosition,
                    YPosition = this._positionManager.OpcTopPosition
                };
                drawObjectsList.Add(opcItem);
                var connection = this._positionManager.GetOPc_Connection(opcItem);
                // The label is added before the line here, the reverse of the device order.
                // opcItem is passed so AddNameForConnection can choose the correct end of the
                // line.
                this.AddNameForConnection(connection, drawObjectsList, opcItem);
                drawObjectsList.Add(connection);
            }
        }

        /// <summary>
        /// Loads the Web Clients target.
        /// </summary>
        /// <param name="drawObjectsList">The draw objects list</param>
        /// <param name="propInfoCollection">The property information collection</param>
        private void LoadWebClientsTarget(ICollection<SavItem> drawObjectsList, PropertyInfoCollection propInfoCollection)
        {
            if (propInfoCollection != null
                && propInfoCollection.TryGetValue(WebServerPropertyFullName, out var propInfo)
                && PrimitiveValueConverter.TryConvert(propInfo.Value, out bool webFlag)
                && webFlag)
            {
                // Uses the same top position as the OPC node and its own left position, so the
                // nodes sit in one row.
                var webServer = new SavItem
                {
                    DisplayName = WebServerDisplayName,
                    Type = DeviceType.OpcClient,
                    Id = OpcUniqueDrawingId,
                    XPosition = this._positionManager.WebClientLeftPosition,
                    YPosition = this._positionManager.OpcTopPosition,
                };
                drawObjectsList.Add(webServer);
                var connection = this._positionManager.GetWebClients_Connection(webServer);
                this.AddNameForConnection(connection, drawObjectsList, webServer);
                drawObjectsList.Add(connection);
            }
        }

        /// <summary>
        /// Loads the Web Viewer target.
        /// </summary>
        /// <param name="drawObjectsList">The draw objects list</param>
        /// <param name="propInfoCollection">The property information collection</param>
        private void LoadWebViewerTarget(ICollection<SavItem> drawObjectsList, PropertyInfoCollection propInfoCollection)
        {
            if (propInfoCollection != null
                && propInfoCollection.TryGetValue(WebViewerPropertyFullName, out var propInfo)
                && PrimitiveValueConverter.TryConvert(propInfo.Value, out bool viewerFlag)
                && viewerFlag)
            {
                // Same rules as the OPC node. Only the enable property, display name and left
                // position differ.
                var webViewer = new SavItem
                {
                    DisplayName = WebViewerDisplayName,
                    Type = DeviceType.OpcClient,
                    Id = OpcUniqueDrawingId,
                    XPosition = this._positionManager.WebViewLeftPosition,
                    YPosition = this._positionManager.OpcTopPosition,
                };
                drawObjectsList.Add(webViewer);
                var connection = this._positionManager.GetWebViewer_Connection(webViewer);
                this.AddNameForConnection(connection, drawObjectsList, webViewer);
                drawObjectsList.Add(connection);
            }
        }


        /// <summary>
        /// Adds the name for the connection
        /// </summary>
        /// <param name="connection">The connection</param>
        /// <param name="drawObjectsList">The collection of draw objects list</param>
        /// <param name="opcItem">If it's an OPC Connection adds the name next to ethernet</param>
        private void AddNameForConnection(ConnectionModel connection, ICollection<SavItem> drawObjectsList, SavItem opcItem = null)
        {
            // Creates a Text item labelled with the line's port type and places it near one of the
            // line's points. A null line gets no label.
            if (connection == null)
            {
                return;
            }

            var contentModel = new SavItem { Id = connection.Id, DisplayName = connection.ConnectionType.ToString(), Type = DeviceType.Text };
            switch (connection.ConnectionType)
            {
                // Lines of type None, which include the OPC and web lines, are labelled
                // "Ethernet". The OPC and web viewer labels sit at the first point and the web
                // client label at the second, 4 units lower. This case needs at least two points.
                case ConnectionPortType.None:
                    contentModel.DisplayName = ConnectionPortType.Ethernet.ToString();
                    var getPoint = opcItem?.DisplayName == OpcDisplayName || opcItem?.DisplayName == WebViewerDisplayName ? connection.ConnectionPoints[0] : connection.ConnectionPoints[1];
                    contentModel.XPosition = getPoint.X;
                    contentModel.YPosition = getPoint.Y + 4;
                    break;
                // Ethernet labels go 40 to the right of and 2 below the second point.
                case ConnectionPortType.Ethernet:
                    var opcPoint = connection.ConnectionPoints[1];
                    contentModel.XPosition = opcPoint.X + 40;
                    contentModel.YPosition = opcPoint.Y + 2;
                    break;
                // Every other port is labelled 2 below the first point, for example "COM1".
                default:
                    var point = connection.ConnectionPoints[0];
                    contentModel.XPosition = point.X;
                    contentModel.YPosition = point.Y + 2;
                    break;
            }

            drawObjectsList.Add(contentModel);
        }

        /// <summary>
        /// Loads the selected target asynchronous.
        /// </summary>
        /// <param name="drawObjectsList">The draw objects list</param>
        /// <param name="storeInfo">The store information</param>
        private async Task LoadSelectedTargetAsync(ICollection<SavItem> drawObjectsList, StoreInfo storeInfo)
        {
            var targetService = this._serviceClientFactory.GetInstance<ITargetService>(storeInfo);
            var targetProvider = this._serviceClientFactory.GetInstance<ITargetProvider>(storeInfo);
            // Reads the current target from this store. Its device info must list at least one
            // resolution.
            var target = await targetService.GetCurrentTargetAsync();
            // Uses the resolution whose display text matches the target's setting, or else the
            // first one listed.
            var resolution = target.TargetDeviceInfo.Resolutions.FirstOrDefault(r => r.DisplayValue == target.Resolution) ?? target.TargetDeviceInfo.Resolutions.First();
            var savItem = new TargetSavItem
            {
                Type = DeviceType.Target,
                DisplayName = target.Name,
                Id = TargetUniqueDrawingId,
                IsModelVisible = !target.Series.Equals("IPC/PC/AT", StringComparison.Ordinal),
                Series = targetProvider.GetSeriesDisplayInfo(target.Series).DisplayName,
                Model = targetProvider.GetModelDisplayInfo(target.Series, target.Model).DisplayName,
                Resolution = resolution.DisplayValue,
                SelectedOrientation = target.Orientation
            };

            // A new position manager per refresh means no layout state carries over from the
            // previous picture.
            this._positionManager = new PositionAndConnectionManager();
            savItem.XPosition = this._positionManager.TargetLeft;
            savItem.YPosition = this._positionManager.TargetTop;
            drawObjectsList.Add(savItem);
        }

        /// <summary>
        /// Called by the view to supply its scroll behaviour. Until then, zoom changes do not reset
        /// the scroll position.
        /// </summary>
        public void SetBehavior(ScrollRestBehavior scrollRestBehavior)
        {
            this._scrollRestBehavior = scrollRestBehavior;
        }
    }
    #endregion
}
