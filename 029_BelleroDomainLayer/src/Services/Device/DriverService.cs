/*
 * Keeps the project's drivers and their equipment in step with the driver collection of the
 * database connector, along with a flat equipment list, change handlers and count-limit validation
 * errors. OnProjectCreating connects and hooks every loaded driver and equipment, and
 * OnClosingProject unhooks them and clears the connector. Add and remove methods change the
 * collection, register or unregister the items with the driver manager interface, revalidate the
 * count properties and publish events that listeners use to update bindings and error state.
 * Address operations check their arguments and then delegate to the driver manager interface. A
 * JSON config file supplies per-driver equipment rules and per-target unsupported-driver lists.
 */
namespace Bellero.DomainLayer.Services.Device
{
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Interfaces.Device;
    using Bellero.DomainLayer.Models;
    using Bellero.DomainLayer.Models.Device;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.ScriptServices.ScriptHost.Helper;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml;

    /// <summary>
    /// Driver service implementation
    /// </summary>
    [CoverageExclude]
    internal class DriverService : CoreServiceBase, IDriverService
    {
        /// <summary>
        /// Top-level JSON key read by GetDriverEquipmentValidations; each entry pairs a
        /// DriverInternalName with a list of equipment rule dictionaries used by Validate.
        /// </summary>
        private const string driverEquipmentValidationsName = "DriverEquipmentValidations";
        /// <summary>
        /// Appended directly to the data path in SerialiseAndDeSerialiseFormula, so the leading
        /// backslash supplies the separator between the two.
        /// </summary>
        private const string DRIVERTRGET_CONFIG_PATH = @"\Configs\TargetAndDriver\Config.dat";
        /// <summary>
        /// Top-level JSON key read by GetTargetTypeNotSupportedDrivers; each entry pairs a
        /// TargetType with a DriverNotSupported list of internal names.
        /// </summary>
        private const string targetDriverDetailsName = "TargetDriverDetails";

        /// <summary>
        /// contain equipment list
        /// </summary>
        private List<IEquipment> equipmentList;
        private readonly IDriverDbConnector _dbConnector;
        private readonly IDeviceFactory _deviceFactory;
        private readonly IDeviceInfoInternal _deviceInfo;
        /// <summary>
        /// Filled on the first read of DriverEquipmentValidations; null means the config file has
        /// not been parsed for this purpose yet.
        /// </summary>
        private IDictionary<string, List<IDictionary<string, object>>> _driverEquipmentValidations;
        private readonly IDriverManagerInterface _driverManagerInterface;
        /// <summary>
        /// Taken once from the connector in the constructor; every add, remove, lookup and count in
        /// this class works on this collection object.
        /// </summary>
        private readonly DataModelObservableCollection<IDriver> _drivers;
        /// <summary>
        /// Filled by TargetTypeNotSupportedDrivers; because the loader returns null for a missing
        /// or malformed config, a null result is not kept and the file is read and parsed again on
        /// the next access.
        /// </summary>
        private IDictionary<string, List<string>> _targetTypeNotSupportedDrivers;
        /// <summary>
        /// Resolved from the service locator on each access, not stored, so every file read or
        /// delete asks the locator again.
        /// </summary>
        private IServiceFileHelper fileServiceHelper => DomainServiceLocator.Default.Resolve<IServiceFileHelper>();

        /// <summary>
        /// Target-wide equipment limit set by SetMaximumEquipments and returned by
        /// GetTargetMaximumEquipments; it stays 0 until a caller sets it.
        /// </summary>
        private int maxEquipmentCount;
        /// <summary>
        /// Target-wide driver limit set by SetMaximumDrivers and returned by
        /// GetTargetMaximumDrivers; it stays 0 until a caller sets it.
        /// </summary>
        private int maxTotalDriversCount;

        /// <summary>
        /// Maps a driver internal name to the limits the device factory reports for it. Entries are
        /// added only by SetDriverSpecificLimits, which AddDriver(names) calls for each driver it
        /// creates; GetDriverEquipmentSpecificLimits reads this map first.
        /// </summary>
        private IDictionary<string, DriverEquipmentLimits> driverSpecificLimits = new Dictionary<string, DriverEquipmentLimits>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverService"/> class.
        /// </summary>
        /// <param name="deviceFactory">The device factory.</param>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="driverDbConnector">The driver database connector.</param>
        /// <param name="driverManagerInterface">The driver interface.</param>
        public DriverService(IDeviceFactory deviceFactory, IDeviceInfoInternal deviceInfo, IDriverDbConnector driverDbConnector, IDriverManagerInterface driverManagerInterface)
        {
            _deviceFactory = deviceFactory;
            _deviceInfo = deviceInfo;
            _dbConnector = driverDbConnector;
            _driverManagerInterface = driverManagerInterface;
            // The same collection object is used both for the connector's Connect, Save and Clear
            // and for every lookup here.
            _drivers = driverDbConnector.Drivers;
            this.equipmentList = new List<IEquipment>();
            // Every DriverServiceDataChangedArgs publication, including the one that each
            // Raise...Event method in this class publishes after its main event, marks the service
            // dirty. OnClosingProject resets the flag.
            EventHandler.Subscribe<DriverServiceDataChangedArgs>(args => this.IsDirty = true);
            // The validation functions are registered on a background task, so they may not be in
            // place yet when the constructor returns.
            UpdateValidationFunctions();
        }

        /// <summary>
        /// Resolved from the service locator on each access, so the value always reflects the
        /// current registration.
        /// </summary>
        public IDriverApplicationLimit DriverApplicationLimit => DomainServiceLocator.Default.Resolve<IDriverApplicationLimit>();

        /// <summary>
        /// Gets the validate targets.
        /// </summary>
        /// <value>The validate targets.</value>
        public override IEnumerable<IValidate> ValidateTargets => _drivers?.OfType<IValidate>() ?? new List<IValidate>();

        /// <summary>
        /// Gets the service type.
        /// </summary>
        internal override ServiceType ServiceType => ServiceType.DriverService;

        /// <summary>
        /// Gets the drivers.
        /// </summary>
        public IEnumerable<IDriver> Drivers => _drivers;

        /// <summary>
        /// Gets the equipment list.
        /// </summary>
        public IReadOnlyCollection<IEquipment> EquipmentList => equipmentList;

        /// <summary>
        /// Called when the project is closing.
        /// </summary>
        public override void OnClosingProject()
        {
            // Handlers are detached from every driver and its equipment before the connector is
            // cleared, because the loop reads the connector's drivers and the models of the closed
            // project should no longer call into this service.
            if (_dbConnector != null)
            {
                foreach (var driver in _dbConnector.Drivers)
                {
                    driver.PropertyChanged -= this.Driver_PropertyChanged;
                    if (driver.Equipments != null)
                    {
                        foreach (var equipment in driver.Equipments)
                        {
                            equipment.PropertyChanged -= this.Equipment_PropertyChanged;
                        }
                    }
                }
            }

            // Clearing comes after the unhooking loop above; clearing first would leave the
            // handlers attached to drivers the loop could no longer reach.
            _dbConnector?.Clear();
            IsDirty = false;
            // The flat equipment list is emptied as well, so the next project starts with no
            // leftover equipment.
            this.equipmentList.Clear();
            base.OnClosingProject();
        }

        /// <summary>
        /// Called when the project is being created or opened.
        /// </summary>
        /// <param name="path">The project path.</param>
        public override void OnProjectCreating(string path)
        {
            // Connect must run before the loop, since the loop reads the drivers it loads.
            // ValidateMaxLimits then validates the equipment count of each driver and the total
            // for the loaded project.
            _dbConnector.Connect(path);
            ValidateMaxLimits();
            foreach (var driver in _dbConnector.Drivers)
            {
                // The weak registration lets OnCancelPropertyChanged veto a rename to a name
                // already used by a driver, without the driver holding a strong reference to this
                // service.
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(driver, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
                driver.PropertyChanged += this.Driver_PropertyChanged;
                if (driver.Equipments != null)
                {
                    foreach (var equipment in driver.Equipments)
                    {
                        // Rebuilds the flat equipment list from the loaded drivers;
                        // AddToEquipmentsCollection skips items already present.
                        AddToEquipmentsCollection(equipment);
                        equipment.PropertyChanged += this.Equipment_PropertyChanged;
                    }
                }
            }

            // The base hook runs only after the drivers and equipment are hooked and validated.
            base.OnProjectCreating(path);
        }

        /// <summary>
        /// Called when the project is saving.
        /// </summary>
        public override void OnSavingProject()
        {
            // The connector persists its drivers before the base save logic runs.
            _dbConnector.Save();
            base.OnSavingProject();
        }

        #region AutoFixPathological

        /// <summary>
        /// add driver
        /// </summary>
        /// <param name="driverName">driver name</param>
        /// <param name="manufacturerName">manufacturer name</param>
        /// <param name="equipmentName">equipment name</param>
        /// <param name="portName">port name</param>
        /// <returns>driver id</returns>
        public int AddDriver(string driverName, string manufacturerName, string equipmentName, string portName)
        {
            // 0 is the failure result, returned for missing names and when no new driver could be
            // created.
            var count = 0;
            // manufacturerName may be empty; only the driver, equipment and port names are
            // required.
            if (string.IsNullOrEmpty(driverName) || string.IsNullOrEmpty(equipmentName) || string.IsNullOrEmpty(portName))
            {
                return count;
            }

            // An existing driver with the same internal name, equipment internal name and port is
            // reused, so a second call with the same three names returns the first driver's ID and
            // creates nothing.
            IDriver driver = FindDriverByType(driverName, equipmentName, portName);
            if (driver != null)
            {
                return driver.ID;
            }

            // AddNewDriver picks a free ID, sets the target-dependent properties, gives the driver
            // a unique name, registers it, adds it to the collection and creates its first
            // equipment.
            var newDriver = AddNewDriver(driverName, manufacturerName, equipmentName, portName, true);

            // null means no ID was free or the device factory could not create the driver.
            if (newDriver == null)
            {
                return count;
            }

            newDriver.PropertyChanged += this.Driver_PropertyChanged;
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(newDriver, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
            count = newDriver.ID;
            // Stores the factory limits for this driver's internal name, but only the first time
            // that name is seen.
            this.SetDriverSpecificLimits(newDriver);

            // RaiseDriverAddedEvent also publishes DriverServiceDataChangedArgs, which sets
            // IsDirty through the constructor's subscription.
            this.RaiseDriverAddedEvent(count, portName);
            // The driver total is revalidated after the add, so the count already includes the new
            // driver.
            ValidateProperty("DriversTotalCount", _drivers.Count);

            return count;
        }

        /// <summary>
        /// add driver with IDriver
        /// </summary>
        /// <param name="driver">drivers</param>
        public void AddDriver(IDriver driver)
        {
            // Re-adds a driver object that already carries its ID, name and equipment; neither the
            // ID nor the name is checked against existing drivers here. The
            // PreviouslyRemovedDriver kind on the event tells listeners it is not a driver created
            // by AddDriver(names).
            _drivers.Add(driver);
            _driverManagerInterface.RegisterDriver(driver);
            this.RaiseDriverAddedEvent(driver.ID, driver.PortName, AddedDriverType.PreviouslyRemovedDriver);
            // Each equipment is registered and tracked again, and error and target-validation
            // events are published for each one. The binding events are published once, for all of
            // the driver's equipment.
            if (driver.Equipments != null && driver.Equipments.Any())
            {
                foreach (var equipment in driver.Equipments)
                {
                    _driverManagerInterface.RegisterEquipment(driver, equipment);
                    this.AddToEquipmentsCollection(equipment);
                    equipment.PropertyChanged += this.Equipment_PropertyChanged;
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((equipment as IValidate)?.GetErrorsOrEmpty()));
                    EventPublisher.Publish(new ValidateTargetPropertyEvent());
                }
                EventPublisher.Publish(new DriverModifiedBindingEvent(driver.Equipments));
                EventPublisher.Publish(new ValidateVariablesAfterBinding(driver.Equipments));
            }

            // Errors already stored on the driver model are published as new, so they return to
            // the error state together with the driver.
            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((driver as IValidate).GetErrorsOrEmpty()));
            // The empty string is passed as an extra parameter; GetPropertyKey and
            // ValidateProperty act on parameters only when there are at least two, so the key
            // stays DriversTotalCount.
            ValidateProperty("DriversTotalCount", _drivers.Count, string.Empty);
            // Revalidates the equipment count of each driver and the total, since the restored
            // equipment changes both.
            ValidateMaxLimits();
            // Handlers are attached last, once the driver is in the collection and its events have
            // been published.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(driver, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
            driver.PropertyChanged += this.Driver_PropertyChanged;
        }

        /// <summary>
        /// Add equipment
        /// </summary>
        /// <param name="equipment">Adds the equipment.</param>
        public void AddEquipment(IEquipment equipment)
        {
            // Only equipment whose Parent is a driver is handled; any other equipment is ignored
            // without an error.
            var _driver = equipment.Parent as IDriver;

            if (_driver != null)
            {
                // The driver is looked up by ID, so the equipment is attached to the instance held
                // in the collection, which may be a different object from its current Parent.
                var driver = Drivers.FirstOrDefault(x => x.ID == _driver.ID);
                if (driver != null)
                {
                    // Parent is set to the collection's instance before the driver adds the
                    // equipment, so both sides of the link refer to the same object.
                    equipment.Parent = driver;
                    driver.AddEquipment(equipment);
                    AddToEquipmentsCollection(equipment);
                    _driverManagerInterface.RegisterEquipment(driver, equipment);
                    // Both limits are revalidated. EquipmentsCount passes the driver ID and
                    // internal name so that GetPropertyKey files the error under a key for that
                    // driver type.
                    ValidateProperty("EquipmentsTotalCount", GetTotalEquipments());
                    ValidateProperty("EquipmentsCount", driver.Equipments.Count(), driver.ID, driver.InternalName);
                    EventPublisher.Publish(new DriverModifiedBindingEvent(new List<IEquipment>() { equipment }));
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((equipment as IValidate)?.GetErrorsOrEmpty()));
                    EventPublisher.Publish(new ValidateTargetPropertyEvent());
                }
            }
        }

        /// <summary>
        /// Add the equipment.
        /// </summary>
        public IEnumerable<int> AddEquipment(int driverId, int number = 1)
        {
            var driver = FindDriver(driverId);
            var result = new List<int>();
            // For an unknown driver the loop adds nothing, yet the added event is still raised,
            // with an empty ID list.
            for (int count = 0 ; count < number ; count++)
            {
                if (driver != null)
                {
                    // Each call picks its ID from all equipment IDs at that moment, so later
                    // iterations already see the equipment added by earlier ones and get different
                    // IDs.
                    int equipmentID = this.AddEquipment(driver);
                    // 0 means no ID was free or the factory returned null; such attempts are left
                    // out of the result.
                    if (equipmentID != 0)
                    {
                        result.Add(equipmentID);
                    }
                }
            }

            // One added event is published for the whole batch, after all equipment is created.
            RaiseEquipmentAddedEvent(driverId, result, AddedEquipmentType.NewEquipments);
            return result;
        }

        /// <summary>
        /// Calculates address by given parameters
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <param name="sourceDeviceAddress">The source device address.</param>
        /// <param name="bitOffset">The bit offset.</param>
        /// <param name="type">The type.</param>
        /// <returns>address string</returns>
        public string CalculateAddress(IEquipment equipment, string sourceDeviceAddress, uint bitOffset, VariableTypes type)
        {
            // Missing equipment, an empty address or the NONE type returns an empty string without
            // calling the manager. A null from the manager also becomes empty, so callers only
            // need to test for empty.
            if (equipment != null &&
                !string.IsNullOrEmpty(sourceDeviceAddress) &&
                type != VariableTypes.NONE)
            {
                return _driverManagerInterface.CalculateAddress(equipment, sourceDeviceAddress, bitOffset, type) ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Calculates address offset
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <param name="sourceDeviceAddress">The source device address.</param>
        /// <param name="nextAddress">The next address.</param>
        /// <param name="duplicateCount">The duplicate count.</param>
        /// <param name="bitOffset">The bit offset.</param>
        /// <param name="type">The data type</param>
        /// <returns>bit offset</returns>
        public bool CalculateAddressOffset(IEquipment equipment, string sourceDeviceAddress, string nextAddress, uint duplicateCount, ref int bitOffset, VariableTypes type)
        {
            if (equipment != null &&
                !string.IsNullOrEmpty(sourceDeviceAddress) &&
                !string.IsNullOrEmpty(nextAddress) &&
                type != VariableTypes.NONE)
            {
                bool result;
                // On success the manager has written the offset of one element into bitOffset.
                if ((result = _driverManagerInterface.CalculateAddressOffset(equipment, sourceDeviceAddress, nextAddress, ref bitOffset, type)))
                {
                    // The single-element offset is scaled by the duplicate count; for example 16
                    // from the manager with duplicateCount 3 gives 48. A duplicateCount of 0 gives
                    // 0 and still returns true.
                    bitOffset = bitOffset * (int)duplicateCount;
                    return true;
                }
                else
                {
                    // -1 marks a failed calculation. When the preconditions above fail, bitOffset
                    // keeps the value the caller passed in.
                    bitOffset = -1;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the equipment can be added or not
        /// </summary>
        /// <param name="driverId">The driver identifier.</param>
        /// <returns>given equipment is valid or not</returns>
        public bool CanAddEquipments(int driverId)
        {
            var driver = FindDriver(driverId);
            if (driver != null)
            {
                // The check asks whether one more equipment fits under the limit for this driver's
                // internal name. With 3 equipment and a limit of 4, 4 <= 4 gives true; with a
                // limit of 3 it gives false. An unknown driver ID gives false.
                return (driver.Equipments.Count() + 1) <= GetSpecificMaxEquipments(driver.InternalName);
            }
            return false;
        }

        /// <summary>
        /// Creates the address for specific parameters
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <param name="variableType">Type of the variable.</param>
        /// <returns>address string</returns>
        public string CreateAddress(IEquipment equipment, IPropertyValue deviceAddress, VariableTypes variableType)
        {
            if (equipment != null && deviceAddress != null && variableType != VariableTypes.NONE)
            {
                // The device address property is converted into the factory's property list form
                // before the manager builds the address string.
                return _driverManagerInterface.CreateAddress(equipment, _deviceFactory.GetPropertyListFromIProperty(deviceAddress), variableType);
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates the driver model from data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>driver</returns>
        public IDriver CreateDriverFromDictionaryData(IDictionary<string, object> data)
        {
            // The driver model is only built and returned: it is not added to the collection,
            // registered or hooked here.
            return _deviceFactory?.CreateDriverModelFromData(data, true);
        }

        /// <summary>
        /// Creates the equipment from data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="driver">The driver.</param>
        /// <returns>equipment</returns>
        public IEquipment CreateEquipmentFromDictionaryData(IDictionary<string, object> data, IDriver driver)
        {
            // As with the driver variant, the model is not added to any driver, to the flat list
            // or to the manager here.
            var model = _deviceFactory.CreateEquipmentFromData(data, driver, null);
            if (model != null)
            {
                // Detaching first keeps a model that already has the handler from getting a second
                // one, which would publish each rename twice.
                model.PropertyChanged -= this.Equipment_PropertyChanged;
                model.PropertyChanged += this.Equipment_PropertyChanged;
            }

            return model;
        }

        /// <summary>
        /// Creates the feedback information.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="driverInternalName">Name of the driver internal.</param>
        public void CreateFeedbackInformation(int count, string driverInternalName)
        {
            // The helper may map the internal name to a different value. When it returns non-null,
            // the mapped text is the name shown in the message; otherwise the given name is used.
            var elbeViaDriverName = ElbeViaAugmentedOperatorAdvisorHelper.RetriveElbeviaaugmentValue(driverInternalName);
            if (elbeViaDriverName != null)
            {
                driverInternalName = elbeViaDriverName.ToString();
                CreateFeedbackItems(count, driverInternalName);
            }
            else
            {
                CreateFeedbackItems(count, driverInternalName);
            }
        }

        /// <summary>
        /// Creates the feedback information.
        /// </summary>
        public void CreateFeedbackInformation()
        {
            // A single information item with no message parameters, published as a new error
            // state.
            var items = new List<IFeedbackItem>()
            {
                this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Information, "INFORMATION_MAX_SERIALDRIVERS"), string.Empty)
            };

            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, items)));
        }

        /// <summary>
        /// Finds the driver by given name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>driver</returns>
        public IDriver FindDriverByName(string name)
        {
            // The Boolean result of TryFindItemByName is ignored; the out value is returned as it
            // is.
            _drivers.TryFindItemByName(name, out var driver);
            return driver;
        }

        /// <summary>
        /// Generates files that are relevant to Driver Service
        /// </summary>
        /// <param name="outputPath">Generation path</param>
        /// <param name="isIncremental">indicates whether the current generation is incremental generation or not</param>
        /// <param name="isValidationError">indicates whether the validation error is there or not</param>
        /// <param name="progressNotification">The progress notification</param>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            // Nothing is generated while validation errors exist.
            if (!isValidationError)
            {
                // The Lua script is written before the driver database is copied to the runtime
                // location.
                GenerateDriverConfig(outputPath);
                GenerateDatabase(outputPath, this.AppEnvironmentService);
            }
        }

        /// <summary>
        /// Get all memeber address for given driver and equipment
        /// </summary>
        /// <param name="equipment">Equipment</param>
        /// <param name="address"> Source address</param>
        /// <param name="variableType">Variable type</param>
        /// <param name="types">is it ReadPDO or WritePDO</param>
        /// <param name="addressBytes">Array values of the address</param>
        /// <returns>Array with all addresses</returns>
        public string[] GetAllMemberAddress(IEquipment equipment, string address, VariableTypes variableType, VariableTypes[] types, uint[] addressBytes)
        {
            if (equipment != null && variableType != VariableTypes.NONE)
            {
                // Unlike CalculateAddress, a missing equipment or the NONE type returns null
                // rather than an empty string, so callers must handle null. A fixed 0 is passed on
                // to the manager.
                return _driverManagerInterface.GetAllMemberAddress(equipment, address, variableType, types, 0, addressBytes);
            }

            return null;
        }

        /// <summary>
        /// Gets the address of the device.
        /// </summary>
        /// <param name="driverId">The driver identifier.</param>
        public IProperty GetDeviceAddress(int driverId, int equipmentId, VariableTypes dataType, out IDictionary<string, string> condtionProperties)
        {
            // Set first so the out parameter is assigned on the paths where no equipment is found.
            condtionProperties = null;
            IProperty address = null;
            var driver = FindDriver(driverId);
            // When the equipment exists, GetEquipmentValue also refreshes the driver and equipment
            // properties through the manager, so the factory reads current values.
            var equipment = GetEquipmentValue(equipmentId, driver);
            if (equipment != null)
            {
                address = _deviceFactory.GetDeviceAddress(driver, equipment, dataType, out condtionProperties);
            }

            return address;
        }

        /// <summary>
        /// Gets the device start address resource lang.
        /// </summary>
        /// <param name="driverId">The driver id.</param>
        /// <param name="equipmentId">The equipment id.</param>
        /// <returns></returns>
        public string GetDeviceAddressResource(int driverId, int equipmentId)
        {
            string address = null;
            var driver = FindDriver(driverId);
            var equipment = GetEquipmentValue(equipmentId, driver);
            if (equipment != null)
            {
                // Both IDs are cast to ushort, so they must fit in 0 to 65535; larger values wrap,
                // for example 65536 becomes 0.
                address = this._driverManagerInterface.GetAddressConfigLang(driver.ModuleName, (ushort)driverId, (ushort)equipmentId, IntPtr.Zero);
            }

            return address;
        }

        /// <summary>
        /// Gets the equipment based name.
        /// </summary>
        /// <param name="equipmentName">Name of the equipment.</param>
        /// <returns>equipment</returns>
        public IEquipment GetEquipmentBasedOnName(string equipmentName)
        {
            // Drivers are searched in collection order, and the first equipment found with the
            // name wins when names repeat across drivers.
            foreach (var driver in this._drivers)
            {
                var equipment = driver.FindEquipmentByName(equipmentName);
                if (equipment != null)
                {
                    return equipment;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the equipments without tia equipment.
        /// </summary>
        /// <returns>equipment list</returns>
        public IEnumerable<IEquipment> GetEquipmentsWithoutTia()
        {
            // The filter is lazy and runs again on each enumeration, so it reflects the flat list
            // as it is when enumerated.
            return EquipmentList.Where(x => x.InternalName != "SiemensTIAEquipment");
        }

        /// <summary>
        /// get plc device info from internal driver name and internal equipment name
        /// </summary>
        /// <param name="driverInternalName">driver internal name</param>
        /// <param name="equipmentInternalName">equipment internal name</param>
        /// <returns>plc device info</returns>
        public IPlcDeviceInfo GetPlcDeviceInfo(string driverInternalName, string equipmentInternalName)
        {
            return _deviceInfo.GetPlcDeviceInfoFromInternalName(driverInternalName, equipmentInternalName);
        }

        /// <summary>
        /// Gets the maximum allowed driver count for the selected target
        /// </summary>
        /// <returns>maximum driver count</returns>
        public int GetTargetMaximumDrivers()
        {
            return this.maxTotalDriversCount;
        }

        /// <summary>
        /// Gets the maximum allowed equipment count for the selected target
        /// </summary>
        /// <returns>maximum equipment count</returns>
        public int GetTargetMaximumEquipments()
        {
            return this.maxEquipmentCount;
        }

        /// <summary>
        /// Determines whether equipment is tia equipment or not.
        /// </summary>
        /// <param name="equipmentName">Name of the equipment.</param>
        /// <returns>
        ///   <c>true</c> if [is tia equipment] [the specified equipment name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTiaEquipment(string equipmentName)
        {
            if (this.EquipmentList != null)
            {
                // Matches on the display name and takes the first hit. When no equipment has the
                // name, the null-conditional gives null and the comparison gives false.
                var tempfiltered = this.EquipmentList.FirstOrDefault(x => x.Name == equipmentName);
                return tempfiltered?.InternalName == "SiemensTIAEquipment";
            }

            return false;
        }

        /// <summary>
        /// Calls driver added event to which back interface binds the driver
        /// bindings
        /// </summary>
        /// <param name="driverId">driver id that needed to be added</param>
        public void RaiseDriverAddedEvent(int driverId, string portName, AddedDriverType addeddriverType = AddedDriverType.NewDriver)
        {
            // DriverServiceDataChangedArgs is published after the main event, which sets IsDirty
            // through the constructor's subscription.
            EventPublisher.Publish(new DriverAddedEvent(new Tuple<int, string>(driverId, portName), addeddriverType));
            EventPublisher.Publish(new DriverServiceDataChangedArgs());
        }

        /// <summary>
        /// Calls driver removed event to which back interface removes the driver
        /// bindings
        /// </summary>
        /// <param name="driverIds">driver id that needed to be removed</param>
        public void RaiseDriverRemovedEvent(IEnumerable<int> driverIds)
        {
            // Same pattern as the added event: the removal event first, then the data-changed
            // event that marks the service dirty.
            EventPublisher.Publish(new DriverRemovedEvent(driverIds));
            EventPublisher.Publish(new DriverServiceDataChangedArgs());
        }

        /// <summary>
        /// Calls Equipment added event to which back interface binds the equipment
        /// bindings with driver
        /// </summary>
        /// <param name="driverId">driver id</param>
        /// <param name="equipmentIds">equipment ids that needed to be added</param>
        /// <param name="addedEquipmentType">Kind of equipment added</param>
        public void RaiseEquipmentAddedEvent(int driverId, IEnumerable<int> equipmentIds, AddedEquipmentType addedEquipmentType)
        {
            // The whole ID list travels in one event, together with the driver ID and the kind of
            // addition.
            EventPublisher.Publish(new EquipmentAddedEvent(new Tuple<int, IEnumerable<int>>(driverId, equipmentIds), addedEquipmentType));
            EventPublisher.Publish(new DriverServiceDataChangedArgs());
        }

        /// <summary>
        /// Rebuilds the address string.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <param name="address">The address.</param>
        /// <param name="type">The type.</param>
        /// <returns>new string</returns>
        public string RebuildAddressString(IEquipment equipment, string address, VariableTypes type)
        {
            // Forwarded without the argument checks the other address methods make.
            return _driverManagerInterface.RebuildAddressString(equipment, address, type);
        }

        /// <summary>
        /// Remove driver
        /// </summary>
        /// <param name="driverIds">driver ids</param>
        /// <returns>always false</returns>
        public bool RemoveDriver(IEnumerable<int> driverIds)
        {
            // Collects the ID and name of every removed equipment across all given drivers, so
            // that one DriverRemoveBindingEvent covers the whole removal.
            var recordedEquipmentNamesDictionary = new Dictionary<int, string>();
            foreach (var driverId in driverIds)
            {
                // Unknown IDs are skipped here but still appear in the DriverRemovedEvent
                // published below.
                var driver = FindDriver(driverId);
                if (driver != null)
                {
                    driver.PropertyChanged -= this.Driver_PropertyChanged;
                    foreach (var equipment in driver.Equipments)
                    {
                        if (equipment != null)
                        {
                            recordedEquipmentNamesDictionary.Add(equipment.ID, equipment.Name);
                            equipment.PropertyChanged -= this.Equipment_PropertyChanged;
                        }

                        // Each equipment is unregistered and dropped from the flat list before the
                        // driver itself is unregistered.
                        _driverManagerInterface.UnregisterEquipment(equipment, driver);
                        this.RemoveFromEquipmentsCollection(equipment);
                    }

                    // The driver's errors are published as old, so they are withdrawn from the
                    // error state.
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((driver as IValidate).GetErrorsOrEmpty()));
                    _driverManagerInterface.UnregisterDriver(driver);
                    _drivers.Remove(driver);
                    // The equipment count for this driver's type key is validated with 0, since
                    // the driver and its equipment are gone.
                    ValidateProperty("EquipmentsCount", 0, driver.ID, driver.InternalName);
                }
            }
            // The total count, target validation, binding and removal events are published once,
            // after all the drivers are removed.
            ValidateProperty("DriversTotalCount", _drivers.Count);
            EventPublisher.Publish(new ValidateTargetPropertyEvent());
            EventPublisher.Publish(new DriverRemoveBindingEvent(recordedEquipmentNamesDictionary));
            RaiseDriverRemovedEvent(driverIds);
            ValidateMaxLimits();
            // Returns false whether or not anything was removed.
            return false;
        }

        /// <summary>
        /// Remove Equipments
        /// </summary>
        /// <param name="driverId">driver id</param>
        /// <param name="equipmentIds">Equipment ids</param>
        /// <returns>return true when equipment removed successfuly else false</returns>
        public bool RemoveEquipment(int driverId, IEnumerable<int> equipmentIds)
        {
            IDriver driver = FindDriver(driverId);
            var equipmentIdNameDictionary = new Dictionary<int, string>();

            if (driver != null)
            {
                // The driver's name handler is detached here and attached again below when the
                // driver survives, so renames of it still publish DriverRenamedEvent.
                driver.PropertyChanged -= this.Driver_PropertyChanged;
                foreach (var id in equipmentIds)
                {
                    // IDs that this driver does not own are skipped, yet they are still reported
                    // in the EquipmentRemovedEvent below.
                    IEquipment equipment = driver.Equipments.FirstOrDefault(x => x.ID == id);
                    if (equipment != null)
                    {
                        equipmentIdNameDictionary.Add(equipment.ID, equipment.Name);

                        // The manager registration is removed before the equipment leaves the
                        // driver and the flat list.
                        _driverManagerInterface.UnregisterEquipment(equipment, driver);
                        driver.RemoveEquipment(equipment as Bellero.DomainLayer.Models.Device.Equipment);
                        this.RemoveFromEquipmentsCollection(equipment);
                        equipment.PropertyChanged -= this.Equipment_PropertyChanged;

                        // Both limits are revalidated after each equipment rather than once after
                        // the loop.
                        ValidateProperty("EquipmentsTotalCount", GetTotalEquipments());

                        ValidateProperty("EquipmentsCount", driver.Equipments.Count(), driver.ID, driver.InternalName);
                    }

                    // Checked on every iteration, so removing the last equipment removes the whole
                    // driver through RemoveDriver, which publishes its own removal, binding and
                    // validation events. For example, a driver holding only equipment 5 is removed
                    // by RemoveEquipment(driverId, [5]).
                    if (!driver.Equipments.Any())
                    {
                        _driverManagerInterface.UnregisterDriver(driver);
                        this.RemoveDriver(new List<int> { driver.ID });
                    }
                }

                // The rename handler is reattached only when the driver still has equipment; a
                // driver removed above stays unhooked.
                if (driver.Equipments.Any())
                {
                    driver.PropertyChanged += this.Driver_PropertyChanged;
                }

                // Raised for all the requested IDs even if the driver was removed in the loop;
                // true only means the driver existed when the call began.
                RaiseEquipmentRemovedEvent(driverId, equipmentIds);
                EventPublisher.Publish(new ValidateTargetPropertyEvent());
                EventPublisher.Publish(new DriverRemoveBindingEvent(equipmentIdNameDictionary));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the driver details for transfer.
        /// </summary>
        /// <param name="sourceDriversDir">The source drivers directory path.</param>
        /// <param name="outputDriversPath">The output drivers path.</param>
        public void SaveDriverForTransfer(string sourceDriversDir, string outputDriversPath)
        {
            // Keyed by driver internal name. Drivers that share an internal name keep the first
            // entry, so each driver folder is copied once.
            var moduleInfos = new Dictionary<string, ModuleInfo>(); // Collects the information about the relevant modules in the project
            // The search root is the IOManager folder of the data path combined with
            // sourceDriversDir; Path.Combine returns sourceDriversDir unchanged if it is rooted.
            var allSourceFolders = Path.Combine(Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "IOManager"), sourceDriversDir);

            var internalNameAndDriverAbsoultePath = new Dictionary<string, string>();
            // Every Driver.xml at any depth below the root is read, whether or not the project
            // uses it.
            var driversAbsolutePath = Directory.GetFiles(allSourceFolders, "Driver.xml", SearchOption.AllDirectories); // FindFiles that contains the driver
            foreach (var driverxmlAbsolutePath in driversAbsolutePath)
            {
                var file = new FileInfo(driverxmlAbsolutePath);
                // With no resolver, external resources such as DTDs or entities referenced by the
                // file are not fetched while loading.
                var driverXmldocument = new XmlDocument { XmlResolver = null };
                driverXmldocument.Load(file.FullName);
                // The internal name is the text of the first child of the Property element whose
                // Name attribute is InternalName; files without that element are left out of the
                // map.
                var xmlNode = driverXmldocument.SelectSingleNode("/Driver/PropertyInfo/Property[@Name='InternalName']");
                if (xmlNode != null)
                {
                    var internalName = xmlNode.FirstChild.InnerText;
                    // Maps each internal name to the folder that holds its Driver.xml;
                    // ModuleInfo.xml is looked up in that same folder below.
                    internalNameAndDriverAbsoultePath.Add(internalName, Path.GetDirectoryName(file.FullName));
                }
            }

            // With no drivers the output folder is deleted and nothing is copied; the folder scan
            // above has still run.
            if (this.Drivers.Count() == 0) // This case happens when the user tries to delete all the drivers.
            {
                DomainLayerUtilities.DeleteDirectory(outputDriversPath);
                return;
            }

            foreach (var internalDriver in this.Drivers)
            {
                // Drivers with no internal name are skipped and need no folder.
                if (string.IsNullOrEmpty(internalDriver.InternalName) == false)
                {
                    string driverPath = string.Empty;
                    var isPresent = internalNameAndDriverAbsoultePath.TryGetValue(internalDriver.InternalName, out driverPath);
                    if (isPresent == true)
                    {
                        var moduleInfoPath = Path.Combine(driverPath, "ModuleInfo.xml");
                        XmlDocument moduleInfoXmlDocument = new XmlDocument { XmlResolver = null };
                        moduleInfoXmlDocument.Load(moduleInfoPath);
                        var moduleInfoXmlNode = moduleInfoXmlDocument.SelectSingleNode("ModuleInfo");

                        if (moduleInfoXmlNode != null)
                        {
                            // The Kind attribute is copied as it stands into the module info.
                            var moduleKind = moduleInfoXmlNode.Attributes?["Kind"].Value;
                            var currentDriverModuleInfo = new ModuleInfo
                            {
                                Kind = moduleKind,
                                DriverAbsolutePath = driverPath,
                            };

                            Dictionary<string, string> depedencyDictionary = null;
                            // The absolute XPath finds Dependency/Property elements under the
                            // ModuleInfo root. Each element's ID attribute becomes a key and its
                            // text the value; for example ID Folder with text Common maps Folder
                            // to Common.
                            var dependencyNodeList = moduleInfoXmlNode.SelectNodes("/ModuleInfo/Dependency/Property");
                            if (dependencyNodeList != null && dependencyNodeList.Count > 0)
                            {
                                depedencyDictionary = new Dictionary<string, string>(dependencyNodeList.Count);

                                foreach (XmlNode node in dependencyNodeList)
                                {
                                    if (node.Attributes != null)
                                    {
                                        var attributeId = node.Attributes["ID"].Value;
                                        var inner = node.InnerText;
                                        depedencyDictionary.Add(attributeId, inner);
                                    }
                                }
                            }

                            // The dependency list stays null when ModuleInfo.xml declares no
                            // dependencies; CopyDriverForTransfer checks for that.
                            currentDriverModuleInfo.SetDependencyList(depedencyDictionary);
                            if (!moduleInfos.ContainsKey(internalDriver.InternalName))
                            {
                                moduleInfos.Add(internalDriver.InternalName, currentDriverModuleInfo);
                            }
                        }
                    }
                    else
                    {
                        // A project driver with no matching Driver.xml stops the transfer with
                        // this exception before anything is deleted or copied.
                        throw new DirectoryNotFoundException(string.Format(CultureInfo.InvariantCulture, "The Driver '{0}' has not been found!", internalDriver.InternalName));
                    }
                }
            }

            // Copying happens only after every driver has been resolved, so a missing driver
            // leaves the output folder untouched.
            this.CopyDriverForTransfer(moduleInfos, outputDriversPath);
        }

        /// <summary>
        /// Updates the driver properties.
        /// </summary>
        /// <param name="driverId">The driver id.</param>
        public void UpdateDriverProperties(int driverId)
        {
            // An unknown ID passes null on to the manager.
            var driver = FindDriver(driverId);
            UpdateDriverProperties(driver);
        }

        /// <summary>
        /// Updates the driver SIO type.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="isReadSelectedValue"></param>
        /// <returns></returns>
        public bool UpdateDriverSIOType(IDriver driver, bool isReadSelectedValue)
        {
            // Reads the driver's default SioType enum, which holds the full set of choices, and
            // the target's allowed SIO types keyed by port name.
            GetDriverAndTargetSioType(driver, out EnumValue driverSioTypeValue, out Dictionary<string, List<string>> targetSioTypes);
            // Missing target info, no default SioType or no port leaves the property untouched and
            // returns false.
            if (targetSioTypes == null || driverSioTypeValue == null || driver.PortName == null)
            {
                return false;
            }

            var targetSioTypePerPort = targetSioTypes.ContainsKey(driver.PortName) ? targetSioTypes[driver.PortName] : null;
            if (targetSioTypePerPort == null)
            {
                return false;
            }

            // Keeps the driver's enum items whose DefaultDisplayText equals one of the entries
            // allowed for this port, in the target's order. For example, a port allowing RS232 and
            // RS485 on a driver offering RS485 and RS422 leaves only the RS485 item.
            var result = targetSioTypePerPort.Join(driverSioTypeValue.EnumItems, t => t.ToString(), d => d.DefaultDisplayText, (t, d) => d).ToList();

            // An empty match gives value 0; otherwise GetDefaultValue picks the driver default if
            // it is offered, else the smallest offered value.
            var defaultvalue = result.Any() ? GetDefaultValue(result, driverSioTypeValue) : 0;
            if (isReadSelectedValue)
            {
                // When asked, the value already selected on the driver is kept if it is among the
                // offered items; otherwise the default stands.
                var selecteddefaultvalue = this.GetPropertySelectedValue(driver, result, "SioType");
                defaultvalue = result.Any(x => x.Value == selecteddefaultvalue) ? selecteddefaultvalue : defaultvalue;
            }

            // The choices come from Properties.Defaults, but the result is written to the SioType
            // entry of the current properties.
            var sioTypeProperty = driver.Properties.FirstOrDefault(x => x.Name == "SioType");

            if (sioTypeProperty != null)
            {
                // The new value is built from the chosen number and only the offered items.
                sioTypeProperty.Value = PropertyHelper.GetPropertyValue(defaultvalue, "Enum", result, false) as EnumValue;
            }

            // Returns true even when the driver has no SioType property to write.
            return true;
        }

        /// <summary>
        /// Updates the driver speed type.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="isReadSelectedValue"></param>
        /// <returns></returns>
        public bool UpdateDriverSpeedType(IDriver driver, bool isReadSelectedValue)
        {
            // Same flow as UpdateDriverSIOType, except that items are matched on DisplayText
            // rather than DefaultDisplayText.
            GetDriverAndTargetSpeedType(driver, out EnumValue driverSpeedTypeValue, out Dictionary<string, IList<string>> targetSpeedTypes);
            if (targetSpeedTypes == null || driverSpeedTypeValue == null || driver.PortName == null)
            {
                return false;
            }

            var targetSpeedTypePerPort = targetSpeedTypes.ContainsKey(driver.PortName) ? targetSpeedTypes[driver.PortName] : null;
            // A port with no entry in the target's speed table gives null here, and the method
            // returns false.
            var result = targetSpeedTypePerPort?.Join(driverSpeedTypeValue.EnumItems, t => t.ToString(), d => d.DisplayText, (t, d) => d).ToList();
            if (result == null)
            {
                return false;
            }

            var defaultvalue = result.Any() ? GetDefaultValue(result, driverSpeedTypeValue) : 0;
            if (isReadSelectedValue)
            {
                // A speed selection that is not offered falls back to the default.
                var selecteddefaultvalue = this.GetPropertySelectedValue(driver, result, "Speed");
                defaultvalue = result.Any(x => x.Value == selecteddefaultvalue) ? selecteddefaultvalue : defaultvalue;
            }

            var sioTypeProperty = driver.Properties.FirstOrDefault(x => x.Name == "Speed");
            if (sioTypeProperty != null)
            {
                // The chosen value and the offered speeds are written to the Speed property of the
                // current properties, leaving Defaults unchanged.
                sioTypeProperty.Value = PropertyHelper.GetPropertyValue(defaultvalue, "Enum", result, false) as EnumValue;
            }

            return true;
        }

        /// <summary>
        /// Updates the checksum properties.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <param name="checksumDictionary">The checksum dictionary.</param>
        public void UpdateEquipmentChecksumProperties(IEquipment equipment, IDictionary<string, string> checksumDictionary)
        {
            // The device factory applies the checksum values to the equipment's properties.
            _deviceFactory.UpdateChecksumProperties(equipment, checksumDictionary);
        }

        /// <summary>
        /// Updates the equipment properties.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="equipment">The equipment.</param>
        public int UpdateEquipmentProperties(IDriver driver, IEquipment equipment)
        {
            // The manager's integer result is returned as it is.
            return _driverManagerInterface.UpdateEquipmentProperties(driver, equipment);
        }

        /// <summary>
        /// Validates the device address.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="equipment">The equipment.</param>
        /// <param name="type">The type.</param>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        public ResultCode ValidateDeviceAddress(IDriver driver, IEquipment equipment, VariableTypes type, string address)
        {
            // The manager's ResultCode is returned without any check here.
            return _driverManagerInterface.ValidateAddress(driver, equipment, type, address);
        }

        /// <summary>
        /// Maps a feedback item back to the model that owns its error: Type Driver gives the driver
        /// with DriverID, and Type Equipment gives the equipment with EquipmentID inside that
        /// driver. Any other type or kind of feedback item gives null.
        /// </summary>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            var deviceFeedbackItem = feedbackItem as SystemArchitectureFeedbackItem;
            IValidate validate = null;
            if (deviceFeedbackItem != null)
            {
                var driver = Drivers?.FirstOrDefault(x => x.ID == deviceFeedbackItem.DriverID);
                if (deviceFeedbackItem.Type == "Driver")
                {
                    validate = driver as IValidate;
                }
                else if (deviceFeedbackItem.Type == "Equipment")
                {
                    var equipment = driver?.Equipments?.FirstOrDefault(x => x.ID == deviceFeedbackItem.EquipmentID);
                    validate = equipment as IValidate;
                }
            }

            return validate;
        }

        /// <summary>
        /// Creates the feedback item.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="propertyName">The error field.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>feedback item</returns>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            // The kind of feedback item and its identifying numbers depend on which validated
            // property produced the error.
            IFeedbackItem item = null;
            if (propertyName == "DriversTotalCount")
            {
                // Driver-count errors concern no single driver, so both ID slots are 0.
                item = new SystemArchitectureFeedbackItem(error, ServiceType.DriverService, "Driver", 0, 0, propertyName);
            }
            else if (propertyName == "EquipmentsTotalCount" || propertyName == "EquipmentsCount")
            {
                var total = 0;
                if (parameter != null && parameter.Length > 0)
                {
                    // For equipment counts the first parameter fills the driver-ID slot.
                    // EquipmentsCount passes the driver ID first, for example parameters 7 and
                    // DrvA give 7, while EquipmentsTotalCount passes none and gives 0.
                    int.TryParse(Convert.ToString(parameter[0], CultureInfo.InvariantCulture), out total);
                }

                item = new SystemArchitectureFeedbackItem(error, ServiceType.DriverService, "Equipment", total, 0, propertyName);
            }
            else
            {
                // Any other property, such as the empty name used for information messages, gets
                // an equipment item with no IDs and no property name.
                item = new SystemArchitectureFeedbackItem(error, ServiceType.DriverService, "Equipment", 0, 0, string.Empty);
            }

            return item;
        }

        /// <summary>
        /// function to get the host driveer oconfig lua script
        /// </summary>
        /// <param name="outputPath"></param>
        private static void GenerateDriverConfig(string outputPath)
        {
            // Writes the fixed template from DriverConfigTemplate as DriverConfig.lua directly
            // under outputPath.
            new LuaCompiler().WriteFile(Path.Combine(outputPath, "DriverConfig.lua"), DriverConfigTemplate.ToString());
        }

        /// <summary>
        /// Returns the offered item whose display text matches the driver's default selection, or
        /// else the smallest offered value. For example, with the default shown as 9600 and offered
        /// items 4800 (1) and 19200 (3), 9600 is not offered and the result is 1. Callers pass a
        /// non-empty list.
        /// </summary>
        private static int GetDefaultValue(List<IEnumValueItem> result, EnumValue driverProperty)
        {
            int? defaultvalue = driverProperty?.Value;
            var selectedValue = driverProperty?.EnumItems.First(p => p.Value == defaultvalue);
            var is_selectDefault = result?.FirstOrDefault(x => x.DisplayText == selectedValue?.DisplayText);

            if (is_selectDefault == null)
            {
                return result.Min(x => x.Value);
            }

            return is_selectDefault.Value;
        }

        private static void GetDriverAndTargetSioType(IDriver driver, out EnumValue driverSioTypeValue, out Dictionary<string, List<string>> targetSioTypes)
        {
            var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            // Reads from Properties.Defaults, so the full set of choices is used, not the value
            // currently selected.
            driverSioTypeValue = driver?.Properties?.Defaults?.FirstOrDefault(x => x.Name == "SioType")?.Value as EnumValue;
            // SioTypes maps a port name to the SIO type names allowed on it; null when no target
            // or target info is available.
            targetSioTypes = targetService?.Target?.TargetDeviceInfo?.SioTypes;
        }

        private static void GetDriverAndTargetSpeedType(IDriver driver, out EnumValue driverSpeedTypeValue, out Dictionary<string, IList<string>> targetSpeedTypes)
        {
            var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            driverSpeedTypeValue = driver?.Properties?.Defaults?.FirstOrDefault(x => x.Name == "Speed")?.Value as EnumValue;
            // Speed choices come from the driver defaults and the allowed speeds from the target,
            // each keyed by port name.
            targetSpeedTypes = targetService?.Target?.TargetDeviceInfo?.SpeedTypes;
        }

        /// <summary>
        /// function to add equipment to driver
        /// returns true if added successfully
        /// </summary>
        /// <param name="driver">IDriver</param>
        /// <returns>returns the id of the added equipment else 0</returns>
        private int AddEquipment(IDriver driver)
        {
            var returnValue = 0;

            // calculate new id
            int id = GetAvailableId(_drivers.SelectMany(x => x.Equipments).Select(x => x.ID), int.MaxValue);
            // The ID is picked from the equipment IDs of every driver, so equipment IDs are unique
            // across the project; int.MaxValue as the limit means only an exhausted range yields
            // 0.
            if (id > 0)
            {
                var equipment = CreateEquipment(id, driver);
                if (equipment != null)
                {
                    // The equipment joins the driver, the flat list and both count validations
                    // before the binding event, so listeners see the updated counts.
                    driver.AddEquipment(equipment);
                    equipment.Parent = driver;
                    returnValue = id;
                    AddToEquipmentsCollection(equipment);
                    ValidateProperty("EquipmentsTotalCount", GetTotalEquipments());
                    ValidateProperty("EquipmentsCount", driver.Equipments.Count(), driver.ID, driver.InternalName);
                    EventPublisher.Publish(new DriverModifiedBindingEvent(new List<IEquipment>() { equipment }));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// add new driver data to the db
        /// </summary>
        /// <param name="driverName">driver name</param>
        /// <param name="manufacturerName">manufacturer name</param>
        /// <param name="equipmentName">equipment name</param>
        /// <param name="portName">port name</param>
        /// <param name="addEquipment">id to add the equipment</param>
        /// <returns>driver data</returns>
        private IDriver AddNewDriver(string driverName, string manufacturerName, string equipmentName, string portName, bool addEquipment)
        {
            IDriver driver = null;
            var name = string.Empty;

            // calculate new id
            int id = GetAvailableId(_drivers.Select(r => r.ID), int.MaxValue);

            // 0 means the ID range is used up, so no driver is created.
            if (id <= 0)
            {
                return null;
            }

            driver = _deviceFactory.CreateDriver(id, driverName, manufacturerName, equipmentName, portName);
            if (driver != null)
            {
                // Narrows SioType and Speed to what the target port allows and uses the defaults,
                // ignoring any earlier selection.
                UpdateDriverProperty(driver);

                // Check if the driver is used for ElbeVia Augmented Operator Advisor
                var elbeViaDriverName = ElbeViaAugmentedOperatorAdvisorHelper.RetriveElbeviaaugmentValue(driver.Name);
                // A mapped name from the helper replaces the factory's name before uniqueness is
                // applied.
                if (elbeViaDriverName != null)
                {
                    driver.Name = elbeViaDriverName.ToString();
                    // Uniqueness is checked against the drivers in the collection; the new driver
                    // is not in it yet.
                    name = Common.GetUniqueName(_drivers, driver.Name);
                }
                else
                {
                    name = Common.GetUniqueName(_drivers, driver.Name);
                }

                // Only a non-empty unique name leads to registration and adding. Otherwise the
                // created driver is returned without being in the collection.
                if (!string.IsNullOrEmpty(name))
                {
                    driver.Name = name;
                    // The new driver's initial errors are published before it is registered and
                    // added.
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((driver as IValidate).GetErrorsOrEmpty()));
                    _driverManagerInterface.RegisterDriver(driver);
                    _drivers.Add(driver);
                    if (addEquipment)
                    {
                        // The first equipment is created only after the driver is in the
                        // collection, so it is counted against this driver.
                        AddEquipment(driver);
                    }
                }
            }

            return driver;
        }

        /// <summary>
        /// List.Contains compares with the model's Equals, so a model equal to one already listed
        /// is not added twice.
        /// </summary>
        private void AddToEquipmentsCollection(IEquipment equipment)
        {
            if (!this.equipmentList.Contains(equipment))
            {
                this.equipmentList.Add(equipment);
            }
        }

        /// <summary>
        /// Copy the driver folder and the corresping Dependent folders to the given path based on the given input
        /// </summary>
        /// <param name="moduleInfo">the given ModuleInfo</param>
        /// <param name="folder">the give path where the driver folders needed to be copied.</param>
        private void CopyDriverForTransfer(Dictionary<string, ModuleInfo> moduleInfo, string folder)
        {
            // A blank folder does nothing. Otherwise the whole output folder is deleted first, so
            // drivers no longer in the project leave no files behind.
            if (!string.IsNullOrWhiteSpace(folder))
            {
                DomainLayerUtilities.DeleteDirectory(folder);
                foreach (var currentDriver in moduleInfo)
                {
                    // Each driver gets a subfolder named after its module info Name.
                    string destinationFolder = Path.Combine(folder, currentDriver.Value.Name);
                    // The trailing backslash makes EnsurePath treat the whole path as the folder
                    // to create.
                    this.EnsurePath(destinationFolder + "\\");
                    this.CopyFolderContent(currentDriver.Value.DriverAbsolutePath, destinationFolder);

                    if (currentDriver.Value.DependencyList != null)
                    {
                        // Only the dependency keyed Folder is copied. Its value is resolved
                        // against the parent of the driver folder and copied to the same relative
                        // name in the output; for example a driver in Drivers\A with value Shared
                        // copies Drivers\Shared to output\Shared.
                        foreach (var folderDict in currentDriver.Value.DependencyList.Where(d => d.Key == "Folder"))
                        {
                            var absoultePathOfCurrentModule = Directory.GetParent(currentDriver.Value.DriverAbsolutePath).FullName;
                            var csporojModuleAbsolutePath = Path.Combine(absoultePathOfCurrentModule, folderDict.Value);
                            destinationFolder = Path.Combine(folder, folderDict.Value);
                            this.EnsurePath(destinationFolder + "\\");
                            this.CopyFolderContent(csporojModuleAbsolutePath, destinationFolder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy the files from source destination to destination folder
        /// </summary>
        /// <param name="sourcefile">Source folder</param>
        /// <param name="destinationfile">Destination folder</param>
        private void CopyFolderContent(string sourcefile, string destinationfile)
        {
            // Only the top-level files are copied, replacing existing ones; subfolders are not
            // copied.
            foreach (var file in Directory.EnumerateFiles(sourcefile))
            {
                var destFile = Path.Combine(destinationfile, Path.GetFileName(file));
                File.Copy(file, destFile, true);
            }
        }

        /// <summary>
        /// Create equipment for given driver
        /// </summary>
        /// <param name="id">unique id</param>
        /// <param name="driver">IDriver</param>
        /// <returns>returns Equipment else null</returns>
        private IEquipment CreateEquipment(int id, IDriver driver)
        {
            var equipmentName = string.Empty;
            // The factory builds the model with the given ID; a null result is returned unchanged
            // and nothing is registered.
            IEquipment model = _deviceFactory.CreateEquipment(id, driver);
            if (model != null)
            {
                // Check if the ElbeVia Augmented Operator Advisor
                var elbeViaEquipmentName = ElbeViaAugmentedOperatorAdvisorHelper.RetriveElbeviaaugmentValue(model.Name);
                // A mapped name from the helper replaces the factory's name before uniqueness is
                // applied.
                if (elbeViaEquipmentName != null)
                {
                    model.Name = elbeViaEquipmentName.ToString();
                    // Uniqueness is checked against the equipment of all drivers, not only this
                    // driver.
                    equipmentName = Common.GetUniqueName(_drivers.SelectMany(x => x.Equipments), model.Name);
                }
                else
                {
                    equipmentName = Common.GetUniqueName(_drivers.SelectMany(x => x.Equipments), model.Name);
                }

                if (!string.IsNullOrEmpty(equipmentName))
                {
                    model.Name = equipmentName;
                }

                // Registration and the rename handler happen here, so AddEquipment(IDriver) does
                // neither itself.
                _driverManagerInterface.RegisterEquipment(driver, model);
                model.PropertyChanged += this.Equipment_PropertyChanged;
            }

            return model;
        }

        private IFeedbackItem CreateEquipmentFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier, IEquipment equipment, int driverId)
        {
            // Unlike CreateFeedbackItem, this item carries both the driver ID and the equipment
            // ID, so GetErrorModel can find the equipment again.
            return new SystemArchitectureFeedbackItem(errorIdentifier, ServiceType.DriverService, "Equipment", driverId, equipment.ID, propertyName);
        }

        private void CreateFeedbackItems(int count, string driverInternalName)
        {
            // The count and the driver name are the message parameters of the information item.
            var items = new IFeedbackItem[]
            {
                this.CreateFeedbackItem(new ErrorIdentifier(ErrorLevels.Information, "INFORMATION_MAX_DRIVERS", count, driverInternalName), string.Empty)
            };
            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, items)));
        }

        /// <summary>
        /// handler to validate the driver
        /// </summary>
        /// <param name="sender">instance of the driver</param>
        /// <param name="e">property changed event args</param>
        private void Driver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only renames matter; the event carries only the driver ID, so listeners read the new
            // name from the driver.
            if (e.PropertyName == "Name")
            {
                if (sender is IDriver driver)
                {
                    EventPublisher.Publish(new DriverRenamedEvent(driver.ID));
                }
            }
        }

        /// <summary>
        /// Ensure path
        /// </summary>
        /// <param name="absolutePath">
        /// The absolute path.
        /// </param>
        private void EnsurePath(string absolutePath)
        {
            // Path.GetDirectoryName drops the last segment, which is why callers append a
            // backslash; for output\A\ the folder is output\A. CreateDirectory also creates any
            // missing parent folders.
            var directoryName = Path.GetDirectoryName(absolutePath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        /// <summary>
        /// handler to validate the equipment
        /// </summary>
        /// <param name="sender">instance of the equipment</param>
        /// <param name="e">property changed event args</param>
        private void Equipment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only renames matter; the binding event lists just this equipment.
            if (e.PropertyName == "Name")
            {
                if (sender is IEquipment equipment)
                {
                    EventPublisher.Publish(new DriverModifiedBindingEvent(new List<IEquipment>() { equipment }));
                }
            }
        }

        /// <summary>
        /// Find driver based on id.
        /// </summary>
        /// <param name="driverId">driver id</param>
        /// <returns>IDriver interface</returns>
        private IDriver FindDriver(int driverId)
        {
            // The result of TryFindItemById is ignored; the out value is returned as it is.
            _drivers.TryFindItemById(driverId, out var driver);
            return driver;
        }

        /// <summary>
        /// find driver with the equipment type and internal equipment.
        /// </summary>
        /// <param name="driverName">driver name</param>
        /// <param name="equipmentName">equipment name</param>
        /// <param name="portName">port name</param>
        /// <returns>returns IDriver</returns>
        private IDriver FindDriverByType(string driverName, string equipmentName, string portName)
        {
            // LastOrDefault means the most recently added match wins when several drivers share
            // the three names.
            return _drivers.LastOrDefault(driver => driver.InternalName == driverName && driver.EquipmentInternalName == equipmentName && driver.PortName == portName);
        }

        /// <summary>
        /// generate comm database
        /// </summary>
        /// <param name="outputPath">generation path</param>
        /// <param name="service">Environment service</param>
        private void GenerateDatabase(string outputPath, IApplicationEnvService service)
        {
            // An output path ending in \Simulation\application, in any letter case, selects the
            // simulation path; any other path selects the transfer path.
            var isSimulationMode = outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase);
            var targetDatabasePath = Path.Combine((isSimulationMode ? service.CurrentSimulationPath : service.CurrentTransferPath) + @"\data\SharedBT", "DriverConfig.db");
            // With no drivers an existing target database is deleted first; the copy from the
            // cache runs in both cases.
            if (!_drivers.Any() && fileServiceHelper.IsFileExist(targetDatabasePath))
            {
                fileServiceHelper.DeleteFile(targetDatabasePath);
            }

            // The source is DriverConfig.db in the current project cache folder.
            DomainLayerUtilities.CopyFile(Path.Combine(service.CurrentProjectCachePath, "DriverConfig.db"), targetDatabasePath);
        }

        /// <summary>
        /// return available id
        /// </summary>
        /// <param name="ids">id's</param>
        /// <param name="maxCount">max Count</param>
        /// <param name="driver">driver object</param>
        /// <returns>available id</returns>
        private int GetAvailableId(IEnumerable<int> ids, int maxCount, IDriver driver = null)
        {
            // Gives 0 once the number of IDs reaches maxCount; otherwise the search starts at 1
            // against a set of the IDs in use, so duplicates in the input do not matter.
            int id = ids.Count() >= maxCount ? 0 : GetNextAvailableIdCore(1, new HashSet<int>(ids));
            // With a driver, an ID that collides with one of its equipment is replaced by the last
            // equipment's ID plus 1; for example equipment 2 and 5 with a computed 2 gives 6.
            if (driver != null)
            {
                foreach (var equipment in driver.Equipments)
                {
                    if (equipment.ID == id)
                    {
                        return driver.Equipments.Last().ID + 1;
                    }
                }
                return id;
            }
            return id;
        }

        private DriverEquipmentLimits GetDriverEquipmentSpecificLimits(IDriver driver)
        {
            // Stored limits are used when present. Otherwise the factory is asked on each call and
            // the result is not stored.
            if (!this.driverSpecificLimits.TryGetValue(driver.InternalName, out var limits))
            {
                this._deviceFactory.GetDriverEquipmentMaxLimits(driver, out int maxDrivers, out int maxEquipments);
                limits = new DriverEquipmentLimits()
                {
                    MaxDriverLimits = maxDrivers,
                    MaxEquipmentLimits = maxEquipments
                };
            }

            return limits;
        }

        /// <summary>
        /// getting the equipment value
        /// </summary>
        /// <param name="equipmentId"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        private IEquipment GetEquipmentValue(int equipmentId, IDriver driver)
        {
            // The driver may be null, which yields null; a match is refreshed through the manager
            // before it is returned.
            var equipment = driver?.Equipments.FirstOrDefault(e => e.ID == equipmentId);

            if (equipment != null)
            {
                // The driver properties are refreshed before the equipment, so the equipment
                // update sees the current driver values.
                UpdateDriverProperties(driver);
                UpdateEquipmentProperties(driver, equipment);
            }

            return equipment;
        }

        /// <summary>
        /// Returns the offered value matching the driver's current selection for the property, or 0
        /// when nothing is offered, the property is missing, its data is not an integer or its
        /// value is not offered.
        /// </summary>
        private int GetPropertySelectedValue(IDriver driver, IList<IEnumValueItem> result, string propertyName)
        {
            var defaultvalue = 0;

            if (!result.Any())
            {
                return defaultvalue;
            }

            // The property name is compared ignoring case, and only an EnumValue counts.
            var ioProperty = (driver.Properties.FirstOrDefault(x => x.Name.Equals(propertyName, System.StringComparison.OrdinalIgnoreCase))?.Value) as EnumValue;
            // The current data is parsed from its string form, so a stored integer or numeric
            // string both work.
            var reData = ioProperty?.Data;
            var selectedValue = 0;
            if (reData != null && int.TryParse(reData.ToString(), out selectedValue))
            {
                var selecteDefaultValue = result.FirstOrDefault(x => x.Value == selectedValue);
                defaultvalue = selecteDefaultValue != null ? selecteDefaultValue.Value : 0;
            }

            return defaultvalue;
        }

        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name")
            {
                // A rename is cancelled when any driver in the collection already has the new
                // name, including the driver being renamed; other property changes pass through.
                e.Cancel = FindDriverByName(e.Value as string) != null;
            }
        }

        /// <summary>
        /// Calls driver removed event to which back interface removes the driver
        /// bindings
        /// </summary>
        /// <param name="driverId">driver id</param>
        /// <param name="equipmentIds">equipment ids that needed to be removed</param>
        private void RaiseEquipmentRemovedEvent(int driverId, IEnumerable<int> equipmentIds)
        {
            // The ID list is passed on as received, so it may include IDs that were skipped.
            EventPublisher.Publish(new EquipmentRemovedEvent(new Tuple<int, IEnumerable<int>>(driverId, equipmentIds)));
            EventPublisher.Publish(new DriverServiceDataChangedArgs());
        }

        private void RemoveFromEquipmentsCollection(IEquipment equipment)
        {
            // Removing equipment that is not in the list does nothing.
            this.equipmentList.Remove(equipment);
        }

        private void SetDriverSpecificLimits(IDriver driver)
        {
            DriverEquipmentLimits driverEquipmentLimits = new DriverEquipmentLimits();
            // Only the first driver of each internal name fixes the limits; later drivers of that
            // type reuse the stored entry.
            if (!this.driverSpecificLimits.ContainsKey(driver.InternalName))
            {
                this._deviceFactory.GetDriverEquipmentMaxLimits(driver, out int maxDrivers, out int maxEquipments);
                driverEquipmentLimits.MaxDriverLimits = maxDrivers;
                driverEquipmentLimits.MaxEquipmentLimits = maxEquipments;
                this.driverSpecificLimits.Add(driver.InternalName, driverEquipmentLimits);
            }
        }

        private void UpdateDriverProperties(IDriver driver)
        {
            _driverManagerInterface.UpdateDriverProperties(driver);
        }

        private void UpdateDriverProperty(IDriver driver)
        {
            // false means the current selections are ignored and the target-filtered defaults are
            // set.
            this.UpdateDriverSIOType(driver, false);
            this.UpdateDriverSpeedType(driver, false);
        }

        private void ValidateMaxLimits()
        {
            // One EquipmentsCount validation per driver, keyed by its internal name, followed by
            // one total validation.
            foreach (var driver in Drivers)
            {
                ValidateProperty("EquipmentsCount", driver.Equipments.Count(), driver.ID, driver.InternalName);
            }

            ValidateProperty("EquipmentsTotalCount", GetTotalEquipments());
        }
        #endregion

        /// <summary>
        /// Loaded on first read; GetDriverEquipmentValidations returns an empty dictionary rather
        /// than null when the config has no entries, so that result is kept and the file is not
        /// read again.
        /// </summary>
        private IDictionary<string, List<IDictionary<string, object>>> DriverEquipmentValidations
            => this._driverEquipmentValidations ?? (this._driverEquipmentValidations = this.GetDriverEquipmentValidations());

        /// <summary>
        /// A null result from the loader is not kept, so a failed load is retried on each access.
        /// </summary>
        private IDictionary<string, List<string>> TargetTypeNotSupportedDrivers
                              => this._targetTypeNotSupportedDrivers ?? (this._targetTypeNotSupportedDrivers = this.GetTargetTypeNotSupportedDrivers());

        /// <summary>
        /// Find driver by Name.
        /// </summary>
        /// <param name="driverInternalName">driver internal name</param>
        /// <returns>IDriver interface</returns>
        public IDriver FindDriverByInternalName(string driverInternalName)
        {
            if (!this.Drivers.Any())
            {
                return null;
            }

            // The first driver in collection order with that exact, case-sensitive internal name.
            return this.Drivers.FirstOrDefault(x => x.InternalName == driverInternalName);
        }

        /// <summary>
        /// Gets the ip address of the equipments.
        /// </summary>
        /// <returns>
        /// Ip address list
        /// </returns>
        public IEnumerable<string> GetAllIPAddress()
        {
            // Only equipment that has an IpAddress property at any depth of its property tree is
            // considered.
            var equipments = this.Drivers.SelectMany(driver => driver.Equipments).Where(equipment => this.SelectEquipments(equipment));
            // Each equipment's property tree is searched depth-first and the first IpAddress
            // property found is used.
            var propertues = equipments.Select((r) => r.Properties).Select(this.GetIPProperty);
            List<string> ipaddresss = new List<string>();

            foreach (var property in propertues)
            {
                if (property != null)
                {
                    IValueContainer value = property.Value as IValueContainer;
                    if (value != null)
                    {
                        // The value is converted with the invariant culture; properties whose
                        // value is not a value container add nothing to the list.
                        ipaddresss.Add(Convert.ToString(value.Data, CultureInfo.InvariantCulture));
                    }
                }
            }

            return ipaddresss;
        }

        /// <summary>
        /// Method for getting the list of all the driver and corresponding
        /// equipements whose Equipment model is invalid
        /// </summary>
        /// <returns> List of Invalid driver and equipments</returns>
        public List<string> GetDataInvalidErrors()
        {
            List<string> invalidError = new List<string>();
            foreach (var driver in Drivers)
            {
                // A driver is listed when device info has no entry for its driver and equipment
                // internal names; drivers of the same type appear once each.
                var currentModelPlcinfo = GetPlcDeviceInfo(driver.InternalName, driver.EquipmentInternalName);
                if (currentModelPlcinfo == null)
                {
                    invalidError.Add(driver.InternalName);
                }
            }

            return invalidError;
        }

        /// <summary>
        /// Gets the drivers.
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        /// <returns></returns>
        public IEnumerable<IDriver> GetDriver(string portName)
        {
            // Exact, case-sensitive port match, evaluated lazily.
            return Drivers?.Where(driver => driver.PortName == portName);
        }

        /// <summary>
        /// Get the equipment based on the driver and equipment
        /// </summary>
        /// <param name="driverID">Driver object</param>
        /// <param name="equipmentID">Equipment object</param>
        /// <returns></returns>
        public IEquipment GetEquipment(int driverID, int equipmentID)
        {
            // The first equipment with the ID inside the driver with the ID; null when either is
            // missing.
            return this.Drivers?.Where(driver => driver.ID == driverID)?.SelectMany(driver => driver.Equipments)?.Where(equipment => equipment.ID == equipmentID)?.FirstOrDefault();
        }

        public int GetSpecificMaxDrivers(string driverInternalName)
        {
            // The limits are looked up through the first driver with that internal name; 0 when no
            // such driver exists.
            var driver = FindDriverByInternalName(driverInternalName);
            if (driver == null)
            {
                return 0;
            }

            return this.GetDriverEquipmentSpecificLimits(driver).MaxDriverLimits;
        }

        public int GetSpecificMaxEquipments(string driverInternalName)
        {
            var driver = FindDriverByInternalName(driverInternalName);
            if (driver == null)
            {
                return 0;
            }

            return this.GetDriverEquipmentSpecificLimits(driver).MaxEquipmentLimits;
        }

        /// <summary>
        /// Counts drivers matching both the internal name and the manufacturer, and returns true as
        /// soon as the count reaches the limit; with a limit of 2 the second match returns true.
        /// With a limit of 0 the first match returns true, and with no matches maxCount stays 0 and
        /// the result is false.
        /// </summary>
        public bool IsDriverMaxAdded(IPlcDeviceInfo plcDeviceInfo, out int maxCount)
        {
            maxCount = 0;
            if (plcDeviceInfo == null || Drivers == null)
            {
                return false;
            }

            var matchingDrivers = Drivers.Where(d => d.InternalName == plcDeviceInfo.DriverInternalName && d.ManufacturerName == plcDeviceInfo.Manufacturer);
            int count = 0;
            bool maxCountRead = false;
            foreach (var _ in matchingDrivers)
            {
                if (!maxCountRead)
                {
                    // The limit is read only once, on the first match, and only when there is at
                    // least one match.
                    maxCount = GetSpecificMaxDrivers(plcDeviceInfo.DriverInternalName);
                    maxCountRead = true;
                }

                count++;
                if (count >= maxCount)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsDriverSupported(string driverInternalName)
        {
            var isDriversupported = true;
            if (string.IsNullOrEmpty(driverInternalName))
            {
                return false;
            }

            var targetDeviceInfo = DomainServiceLocator.Default.Resolve<ITargetService>()?.Target?.TargetDeviceInfo;
            if (targetDeviceInfo == null)
            {
                return false;
            }

            // The lookup key is TargetType and TargetOS, both upper-cased and joined; for example
            // ABC and win give ABCWIN. Config keys must be written in that form, since the
            // dictionary lookup is case-sensitive.
            var targetType = FormattableString.Invariant($"{targetDeviceInfo.TargetType.ToUpper(CultureInfo.InvariantCulture)}{targetDeviceInfo.TargetOS.ToUpper(CultureInfo.InvariantCulture)}");
            // Empty only when both parts are empty.
            if (string.IsNullOrEmpty(targetType))
            {
                return false;
            }

            // A target with no list in the config supports every driver.
            var notSupportedDrivers = GetNotSupportedDrivers(targetType);
            if (notSupportedDrivers == null)
            {
                return isDriversupported;
            }

            foreach (var notSupportedDriver in notSupportedDrivers)
            {
                // Names are compared ignoring case, and empty entries in the list are ignored.
                if (!string.IsNullOrEmpty(notSupportedDriver) && notSupportedDriver.Equals(driverInternalName, StringComparison.OrdinalIgnoreCase))
                {
                    isDriversupported = false;
                    break;
                }
            }

            return isDriversupported;
        }

        public void SetMaximumDrivers(int count)
        {
            this.maxTotalDriversCount = count;
            // A missing collection passes null as the value to validate.
            ValidateProperty("DriversTotalCount", this._drivers?.Count);
        }

        public void SetMaximumEquipments(int count)
        {
            this.maxEquipmentCount = count;
            // The total is recomputed from the drivers, so the new limit is checked against the
            // current count.
            ValidateProperty("EquipmentsTotalCount", GetTotalEquipments());
        }

        /// <summary>
        /// Splits the address.
        /// </summary>
        /// <param name="driverId">The driver id.</param>
        /// <param name="equipmentId">The equipment id.</param>
        /// <param name="address">The address.</param>
        /// <param name="varType">Type of the variable.</param>
        /// <returns></returns>
        public string[] SplitAddress(int driverId, int equipmentId, string address, VariableTypes varType)
        {
            var driver = FindDriver(driverId);
            var equipment = driver?.Equipments.FirstOrDefault(e => e.ID == equipmentId);

            if (equipment == null)
            {
                return null;
            }

            // A null address or the NONE type also returns null.
            if (equipment != null && address != null && varType != VariableTypes.NONE)
            {
                return _driverManagerInterface.SplitAddress(driver, equipment, address, varType);
            }

            return null;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
           // For each driver internal name in the config, only the first driver with that name is
           // checked. Each rule applies to that driver's equipment with the rule's InternalName;
           // the SeriesModel validator gets the rule's PropertyPath and ValidValue, and the
           // resulting errors are stored on the equipment under the rule's PropertyName.
           foreach (var drivers in DriverEquipmentValidations)
           {
               var driverObj = FindDriverByInternalName(drivers.Key);
               foreach (var equipmentDict in drivers.Value)
               {
                   // string.Equals(object) matches only when the config value is a string with the
                   // same text.
                   var equipments = driverObj?.Equipments?.Where(x => x.InternalName.Equals(equipmentDict["InternalName"]))?.ToList();
                   if (equipments != null && equipments.Any())
                   {
                       foreach (var equipment in equipments)
                       {
                           List<IFeedbackItem> feedbackErrors = new List<IFeedbackItem>();
                           var errors = Validator?.Validate(this, "SeriesModel", equipment, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>() { { "Property", equipmentDict["PropertyPath"] }, { "Value", equipmentDict["ValidValue"] } }));
                           errors?.ForEach((error) =>
                           {
                               feedbackErrors.Add(this.CreateEquipmentFeedbackItem(equipmentDict["PropertyName"].ToString(), error, equipment, driverObj.ID));
                           });

                           (equipment as IValidate).AddError(equipmentDict["PropertyName"].ToString(), feedbackErrors);
                       }
                   }
               }
           }
        }

        protected override string GetPropertyKey(string property, params object[] parameter)
        {
            // The key is the property name, with the driver internal name from the second
            // parameter appended for EquipmentsCount; for example EquipmentsCount with parameters
            // 3 and DrvA gives EquipmentsCountDrvA. Other properties keep their plain name, so
            // drivers of one type share a key.
            var key = property;
            if (parameter != null && parameter.Length > 1)
            {
                var driverInternalName = string.Empty;
                if (property.Equals("EquipmentsCount"))
                {
                    driverInternalName = parameter[1].ToString();
                }
                key += driverInternalName;
            }

            return key;
        }

        protected override void ValidateProperty(string property, object value, params object[] parameter)
        {
            List<IFeedbackItem> feedbackErrors = new List<IFeedbackItem>();
            Dictionary<string, object> validationProperties = new Dictionary<string, object>();
            // The validator always gets this service; the driver internal name is added only when
            // at least two parameters are given.
            validationProperties.Add("Service", this);
            if (parameter != null && parameter.Length > 1)
            {
                validationProperties.Add("DriverInternalName", parameter[1] as string);
            }
            var errors = Validator?.Validate(this, property, value, new ReadOnlyDictionary<string, object>(validationProperties));
            // Each validator error becomes a feedback item, built from the same property and
            // parameters.
            errors?.ForEach((error) => { feedbackErrors.Add(this.CreateFeedbackItem(error, property, parameter)); });
            // The list, which is empty when no error is found, is stored under the key from
            // GetPropertyKey.
            this.UpdateValidationError(GetPropertyKey(property, parameter), feedbackErrors);
        }

        private IDictionary<string, List<IDictionary<string, object>>> GetDriverEquipmentValidations()
        {
            var driverEquipmentDictionary = new Dictionary<string, List<IDictionary<string, object>>>();
            // An empty or absent node yields an empty dictionary, so Validate finds no rules.
            var driverEquipmentValidations = this.GetObjectsByJsonNodeName(driverEquipmentValidationsName);
            if (driverEquipmentValidations == null || !driverEquipmentValidations.Any())
            {
                return driverEquipmentDictionary;
            }

            foreach (var validations in driverEquipmentValidations)
            {
                if (validations is Dictionary<string, object> validationList)
                {
                    var driverInternalName = validationList["DriverInternalName"]?.ToString();
                    // Drivers with no equipment list, or an empty one, get no entry.
                    if (validationList["Equipments"] is List<object> equipments && equipments.Any() && driverInternalName != null)
                    {
                        var equipmentValidationList = new List<IDictionary<string, object>>();
                        foreach (Dictionary<string, object> equipmentDict in equipments)
                        {
                            if (equipmentDict != null && !string.IsNullOrEmpty(driverInternalName))
                            {
                                // Each equipment rule is kept as the raw dictionary; Validate
                                // reads its InternalName, PropertyPath, ValidValue and
                                // PropertyName keys.
                                equipmentValidationList.Add(equipmentDict);
                            }
                        }

                        driverEquipmentDictionary.Add(driverInternalName, equipmentValidationList);
                    }
                }
            }

            return driverEquipmentDictionary;
        }

        private IProperty GetIPProperty(IEnumerable<IProperty> properties)
        {
            var name = "IpAddress";
            IProperty targetProperty = null;
            // Depth-first: a property's own name is checked before its children, and the first
            // IpAddress found ends the search.
            foreach (var property in properties)
            {
                if (property.Name == name)
                {
                    targetProperty = property;
                    break;
                }

                if (property.Children != null)
                {
                    targetProperty = this.GetIPProperty(property.Children);
                    if (targetProperty != null)
                    {
                        break;
                    }
                }
            }

            return targetProperty;
        }

        private IList<string> GetNotSupportedDrivers(string targetType)
        {
            List<string> notSupportedDrivers = null;
            if (this.TargetTypeNotSupportedDrivers == null)
            {
                return null;
            }

            // A target type with no entry gives null, which IsDriverSupported treats as supported.
            if (!this.TargetTypeNotSupportedDrivers.TryGetValue(targetType, out notSupportedDrivers))
            {
                return null;
            }

            return notSupportedDrivers;
        }

        private IList<object> GetObjectsByJsonNodeName(string nodeName)
        {
            object jsonEntries;
            // The config file is read and parsed on every call; the two lazy properties keep
            // repeated reads down.
            if (!this.SerialiseAndDeSerialiseFormula().TryGetValue(nodeName, out jsonEntries))
            {
                return null;
            }

            return jsonEntries as IList<object>;
        }

        /// <summary>
        /// A malformed entry, such as a missing TargetType, an empty DriverNotSupported list, a
        /// non-object item or no names, discards the whole mapping by returning null; otherwise
        /// each target type maps to its list of internal names.
        /// </summary>
        private IDictionary<string, List<string>> GetTargetTypeNotSupportedDrivers()
        {
            var driverTargetListDictionary = new Dictionary<string, List<string>>();
            var driverEquipmentValidations = this.GetObjectsByJsonNodeName(targetDriverDetailsName);
            if (driverEquipmentValidations == null || !driverEquipmentValidations.Any())
            {
                return null;
            }

            foreach (var targetTypeJson in driverEquipmentValidations)
            {
                if ((targetTypeJson as Dictionary<string, object>) is Dictionary<string, object> validationList)
                {
                    var targetType = validationList["TargetType"]?.ToString();
                    var driversNotSupportedJson = validationList["DriverNotSupported"] as List<object>;
                    if (targetType == null)
                    {
                        return null;
                    }

                    if (driversNotSupportedJson == null || !driversNotSupportedJson.Any())
                    {
                        return null;
                    }

                    var drivernames = new List<string>();
                    foreach (var driversNotSupported in driversNotSupportedJson)
                    {
                        if (!(driversNotSupported is Dictionary<string, object> driverList))
                        {
                            return null;
                        }

                        var internalName = driverList["InternalName"]?.ToString();
                        if (!string.IsNullOrEmpty(internalName))
                        {
                            drivernames.Add(internalName);
                        }
                    }

                    if (drivernames == null || !drivernames.Any())
                    {
                        return null;
                    }

                    driverTargetListDictionary.Add(targetType, drivernames);
                }
            }

            return driverTargetListDictionary;
        }

        private int GetTotalEquipments()
        {
            // Sums the equipment of all drivers.
            var count = 0;
            foreach (var driver in Drivers)
            {
                count += driver.Equipments.Count();
            }

            return count;
        }

        private bool SelectEquipments(IEquipment equipmewt)
        {
            var equipments = equipmewt as IPropertyObject;
            var isAnyProperty = false;
            if (equipments != null)
            {
                var propertyObjects = new List<IProperty>();
                // Flattens the property tree, nested properties included, into one list before the
                // name test.
                CommonHelper.PropertiesDescendantsAndSelf(equipments.Properties, propertyObjects);
                isAnyProperty = propertyObjects.Any(prop => prop.Name == "IpAddress");
            }

            return isAnyProperty;
        }

        private IDictionary<string, object> SerialiseAndDeSerialiseFormula()
        {
            var targetDriverFileName = DomainLayerUtilities.GetBelleroDataPath() + DRIVERTRGET_CONFIG_PATH;
            string result = fileServiceHelper.ReadFile(targetDriverFileName);
            // A null read gives an empty dictionary, so both lookups then find no node.
            if (result == null)
            {
                return new Dictionary<string, object>();
            }

            // JSON that is not an object gives null here.
            return JsonHelper.Deserialize(result) as IDictionary<string, object>;
        }

        private void UpdateValidationFunctions()
        {
            // Runs on the thread pool, so the four registrations are published after the
            // constructor returns, in this order.
            Task.Run(() =>
            {
                var validationProperties = new Dictionary<string, object>();
                // The count validations receive this service in their properties.
                validationProperties.Add("Service", this);

                var driverTotalCountValidations = DriverServiceValidator.GetValidationFunction("DriversTotalCount");
                if (driverTotalCountValidations != null)
                {
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "DriversTotalCount", driverTotalCountValidations, new ReadOnlyDictionary<string, object>(validationProperties)));
                }

                var equipmentsTotalCountValidations = DriverServiceValidator.GetValidationFunction("EquipmentsTotalCount");
                if (equipmentsTotalCountValidations != null)
                {
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "EquipmentsTotalCount", equipmentsTotalCountValidations, new ReadOnlyDictionary<string, object>(validationProperties)));
                }

                var equipmentsCountValidations = DriverServiceValidator.GetValidationFunction("EquipmentsCount");
                if (equipmentsCountValidations != null)
                {
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "EquipmentsCount", equipmentsCountValidations, new ReadOnlyDictionary<string, object>(validationProperties)));
                }

                var seriesModelValidations = DriverServiceValidator.GetValidationFunction("SeriesModel");
                if (seriesModelValidations != null)
                {
                    // SeriesModel is registered with empty properties; Validate passes the rule's
                    // Property and Value on each call.
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "SeriesModel", seriesModelValidations, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
                }
            });
        }

        /// <summary>
        /// Built once for the class. In Lua, .. joins strings, so the database path is LuaRootDir,
        /// ProjectPath and DriverConfig.db joined together.
        /// </summary>
        private static readonly StringBuilder DriverConfigTemplate = new StringBuilder()
                .AppendLine("require 'core/communications/CommunicationsSupport'")
                .AppendLine("Communications:setProjectPath(LuaRootDir..ProjectPath)")
                .AppendLine("Communications:setupDevices(LuaRootDir..ProjectPath..'DriverConfig.db', true)");

        /// <summary>
        /// Limits reported by the device factory for one driver internal name.
        /// </summary>
        private class DriverEquipmentLimits
        {
            public int MaxDriverLimits;

            public int MaxEquipmentLimits;
        }
    }
}
