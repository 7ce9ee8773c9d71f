/*
 * Handles addresses and registration for drivers and equipment. Most calls take IDriver and
 * IEquipment models and VariableTypes values rather than raw ids and uint type codes. Per-driver
 * information is exposed as nested dictionaries keyed by string.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IDriverManagerInterface
    {
        IDictionary<string, IDictionary<string, object>> DriverInfo { get; }

        string CalculateAddress(IEquipment equipment, string startAddress, uint bitOffset, VariableTypes type);

        /// <summary>
        /// bitOffset is passed by ref, so the caller's offset is read and written in place next to
        /// the bool result.
        /// </summary>
        bool CalculateAddressOffset(IEquipment equipment, string startAddress, string nextAddress, ref int bitOffset, VariableTypes type);

        string CreateAddress(IEquipment equipment, string[] properties, VariableTypes type);

        /// <summary>
        /// Unlike the other members, this one takes a driver module name, raw ids and an IntPtr.
        /// </summary>
        string GetAddressConfigLang(string driverModuleName, ushort driverId, ushort equipId, System.IntPtr ptr);

        string[] GetAllMemberAddress(IEquipment equipment, string baseAddress, VariableTypes baseType, VariableTypes[] paramTypes, uint version, uint[] addressBytes);
        string RebuildAddressString(IEquipment equipment, string address, VariableTypes type);

        void RegisterDriver(IDriver driver);
        void RegisterEquipment(IDriver driver, IEquipment equipment);

        string[] SplitAddress(IDriver driver, IEquipment equipment, string address, VariableTypes type);

        void UnregisterDriver(IDriver driver);
        void UnregisterEquipment(IEquipment equipment, IDriver driver);
        void UpdateDriverProperties(IDriver driver);
        int UpdateEquipmentProperties(IDriver driver, IEquipment equipment);
        /// <summary>
        /// Validation yields a ResultCode rather than a string.
        /// </summary>
        ResultCode ValidateAddress(IDriver driver, IEquipment equipment, VariableTypes type, string address);
    }
}
