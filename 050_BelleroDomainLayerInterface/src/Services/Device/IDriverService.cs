/*
 * Declares the driver service, which combines event handling, the base service and code generation
 * contracts. It holds drivers and their equipment, addressed by driver id and equipment id, and
 * offers adding, removing, lookups, feedback and maximum counts. It also works on device
 * addresses, which it builds, splits, rebuilds, validates and offsets per variable type. Raise
 * methods announce added and removed drivers and equipment by id, and driver and equipment models
 * can also be rebuilt from key/value dictionary data.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.Device
{
    public interface IDriverService : IEventHandler, IServiceBase, ICodeGenerateService
    {
        #region properties

        IEnumerable<IDriver> Drivers { get; }

        IDriverApplicationLimit DriverApplicationLimit { get; }

        #endregion properties

        #region functions

        /// <summary>
        /// Takes driver, equipment, manufacturer and port names and returns an int. The overload
        /// below adds an existing driver model instead.
        /// </summary>
        int AddDriver(string driverName, string equipmentName, string manufacturerName, string portName);

        void AddDriver(IDriver driver);

        /// <summary>
        /// number defaults to 1, and the call returns a sequence of ints for the given driver id.
        /// </summary>
        IEnumerable<int> AddEquipment(int driverId, int number = 1);

        void AddEquipment(IEquipment equipment);

        bool CanAddEquipments(int driverId);

        /// <summary>
        /// Created Address for device tag from address
        /// </summary>
        /// <param name="equipment">selected equipment</param>
        /// <param name="deviceAddress">device address</param>
        /// <param name="variableType">variable type</param>
        string CreateAddress(IEquipment equipment, IPropertyValue deviceAddress, VariableTypes variableType);

        /// <summary>
        /// Equipment built from data takes the owning IDriver as an argument, so the driver model
        /// has to exist before its equipment is built.
        /// </summary>
        IDriver CreateDriverFromDictionaryData(IDictionary<string, object> data);

        IEquipment CreateEquipmentFromDictionaryData(IDictionary<string, object> data, IDriver driver);

        void CreateFeedbackInformation(int count, string driverInternalName);

        void CreateFeedbackInformation();

        IReadOnlyCollection<IEquipment> EquipmentList { get; }

        IEnumerable<string> GetAllIPAddress();

        /// <summary>
        /// Takes the equipment, a start address, its variable type, an array of VariableTypes and a
        /// uint array named addressBytes, and returns an array of address strings.
        /// </summary>
        string[] GetAllMemberAddress(IEquipment equipment, string address, VariableTypes variableType, VariableTypes[] types, uint[] addressBytes);

        List<string> GetDataInvalidErrors();

        /// <summary>
        /// Besides the returned property, the out parameter hands back a string-to-string map of
        /// condition properties.
        /// </summary>
        IProperty GetDeviceAddress(int driverId, int equipmentId, VariableTypes dataType, out IDictionary<string, string> conditionProperties);

        string GetDeviceAddressResource(int driverId, int equipmentId);

        IEnumerable<IDriver> GetDriver(string portName);

        IEquipment GetEquipment(int driverID, int equipmentID);

        IEquipment GetEquipmentBasedOnName(string equipment);

        IPlcDeviceInfo GetPlcDeviceInfo(string driverInternalName, string equipmentInternalName);

        int GetSpecificMaxEquipments(string driverInternalName);

        int GetTargetMaximumDrivers();

        int GetTargetMaximumEquipments();

        /// <summary>
        /// Returns a bool and hands back an int through maxCount.
        /// </summary>
        bool IsDriverMaxAdded(IPlcDeviceInfo plcDeviceInfo, out int maxCount);

        bool IsDriverSupported(string driverInternalName);

        /// <summary>
        /// The three Raise methods take the ids of the drivers or equipment concerned, together
        /// with a port name or an added type where one applies.
        /// </summary>
        void RaiseDriverAddedEvent(int driverId, string portName, AddedDriverType addedEquipmentType);

        void RaiseDriverRemovedEvent(IEnumerable<int> driverIds);

        void RaiseEquipmentAddedEvent(int driverId, IEnumerable<int> equipments, AddedEquipmentType addedEquipmentType);

        string RebuildAddressString(IEquipment equipment, string address, VariableTypes type);

        /// <summary>
        /// Both removal methods take several ids at once and return a bool.
        /// </summary>
        bool RemoveDriver(IEnumerable<int> driverIds);

        bool RemoveEquipment(int driverId, IEnumerable<int> equipmentId);

        /// <summary>
        /// Takes a target OS type string and a folder path.
        /// </summary>
        void SaveDriverForTransfer(string targetOSType, string folder);

        void SetMaximumDrivers(int count);

        void SetMaximumEquipments(int count);

        /// <summary>
        /// Separates address string into array of substrings
        /// </summary>
        /// <param name="driverId"> driver id</param>
        /// <param name="equipmentId">equipment id</param>
        /// <param name="address">address of Device</param>
        /// <param name="varType">variable type</param>
        string[] SplitAddress(int driverId, int equipmentId, string address, VariableTypes varType);

        void UpdateDriverProperties(int driverId);

        /// <summary>
        /// Whether to override all the IOType of the other Eqipments with the SCIO Type of source Equipment
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="isReadSelectedValue"></param>
        bool UpdateDriverSIOType(IDriver driver, bool isReadSelectedValue);

        /// <summary>
        /// Whether to override all the Speedtype of the other Eqipments with the Speedtype of source Equipment
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="isReadSelectedValue"></param>
        bool UpdateDriverSpeedType(IDriver driver, bool isReadSelectedValue);

        void UpdateEquipmentChecksumProperties(IEquipment equipment, IDictionary<string, string> checksumDictionary);

        int UpdateEquipmentProperties(IDriver driver, IEquipment equipment);

        /// <summary>
        /// Checks one address string against a driver, an equipment and a variable type, and
        /// returns a ResultCode instead of a bool.
        /// </summary>
        ResultCode ValidateDeviceAddress(IDriver driver, IEquipment equipment, VariableTypes type, string address);

        #endregion functions

        /// <summary>
        /// bitOffset is an unsigned value passed in here, while CalculateAddressOffset below uses a
        /// ref int.
        /// </summary>
        string CalculateAddress(IEquipment equipment, string sourceDeviceAddress, uint bitOffset, VariableTypes type);

        /// <summary>
        /// bitOffset is passed by ref, so the caller's value is read and may be updated. The bool
        /// return goes with it.
        /// </summary>
        bool CalculateAddressOffset(IEquipment equipment, string sourceDeviceAddress, string nextAddress, uint duplicateCount, ref int bitOffset, VariableTypes type);

        IDriver FindDriverByName(string name);

        IEnumerable<IEquipment> GetEquipmentsWithoutTia();

        /// <summary>
        /// Looks up by an equipment name string rather than by ids.
        /// </summary>
        bool IsTiaEquipment(string equipmentName);
    }
}
