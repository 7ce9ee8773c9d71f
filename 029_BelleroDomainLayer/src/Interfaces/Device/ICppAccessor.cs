/*
 * Calls into a driver layer to add and remove drivers and equipment, set their properties, and
 * build, validate, split and offset device address strings. Calls are keyed by driver name and
 * driver id, plus an equipment id for equipment-level work. Every method except Dispose takes a
 * trailing IntPtr named unused, and address types travel as uint codes.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface ICppAccessor
    {
        bool Valid { get; }

        /// <summary>
        /// Driver properties are passed as a string-to-string dictionary. The bool result is handed
        /// back to the caller.
        /// </summary>
        bool AddDriver(string drvName, ushort driverId, IDictionary<string, string> properties, IntPtr unused);

        void AddEquipment(string drvName, ushort driverId, ushort equipId, IDictionary<string, string> properties, IntPtr unused);

        string CalculateAddress(string drvName, ushort driverId, ushort equipId, string startAddress, uint type, uint bitOffset, IntPtr unused);

        /// <summary>
        /// bitOffset is passed by ref, so the caller's offset goes in and the updated value comes
        /// back in the same variable, alongside the bool result.
        /// </summary>
        bool CalculateAddressOffset(string drvName, ushort driverId, ushort equipId, string startAddress, uint type, string nextAddress, ref int bitOffset, IntPtr unused);

        string CreateAddress(string drvName, ushort driverId, ushort equipId, string[] properties, uint type, ushort size, IntPtr unused);

        void Dispose();

        /// <summary>
        /// Returns a string rather than a bool for the driver lookup.
        /// </summary>
        string DriverExists(string drvName, IntPtr unused);

        string GetAddressConfig(string drvName, ushort driverId, ushort equipId, IntPtr unused);

        string GetAddressConfigLang(string drvName, ushort driverId, ushort equipId, string language, IntPtr unused);

        /// <summary>
        /// Member types go in as a jagged uint array, along with itemCount and a version number.
        /// The addresses come back as a string array.
        /// </summary>
        string[] GetAllMemberAddress(string drvName, ushort driverId, ushort equipId, string baseAddress, uint baseType, ushort itemCount, uint[][] parameters, uint version, IntPtr unused);
        
        string GetDriverConfig(string drvName, IntPtr unused);

        string RebuildAddressString(string drvName, ushort driverId, ushort equipId, string address, uint type, ushort size, IntPtr unused);

        void RemoveDriver(string drvName, ushort driverId, IntPtr unused);

        void RemoveEquipment(string drvName, ushort driverId, ushort equipId, IntPtr unused);

        int SetAllProperties(string drvName, ushort driverId, IDictionary<string, string> properties, IntPtr unused);

        int SetEquipmentAllProperties(string drvName, ushort driverId, ushort equipId, IDictionary<string, string> properties, IntPtr unused);

        string[] SplitAddress(string drvName, ushort driverId, ushort equipId, string address, uint type, ushort size, IntPtr unused);

        /// <summary>
        /// Returns a string and also writes a ResultCode through the out parameter, so callers get
        /// two results from one check.
        /// </summary>
        string ValidateAddress(string drvName, ushort driverId, ushort equipId, string address, uint type, ushort size, out ResultCode result, IntPtr unused);
    }
}
