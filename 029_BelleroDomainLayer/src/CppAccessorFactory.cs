using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.Utilities;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Hands DriverManagerInterface the accessor of the native driver manager (the C++ IO manager
    /// that loads the panel drivers from the IOManager folder). That native library is a device
    /// host that is not rebuilt here: the accessor is a plain stand-in that reports itself as not
    /// valid, so the driver manager keeps an empty driver list, and every driver call gets no
    /// address, no configuration and no driver.
    /// </summary>
    [CoverageExclude]
    internal static class CppAccessorFactory
    {
        public static ICppAccessor Create(string driversInfoPath)
        {
            return new CppAccessorCore();
        }

        [CoverageExclude]
        private class CppAccessorCore : ICppAccessor
        {
            public bool Valid => false;

            public bool AddDriver(string drvName, ushort driverId, IDictionary<string, string> properties, IntPtr unused) => false;

            public void AddEquipment(string drvName, ushort driverId, ushort equipId, IDictionary<string, string> properties, IntPtr unused)
            {
            }

            public string CalculateAddress(string drvName, ushort driverId, ushort equipId, string startAddress, uint type, uint bitOffset, IntPtr unused) => string.Empty;

            public bool CalculateAddressOffset(string drvName, ushort driverId, ushort equipId, string startAddress, uint type, string nextAddress, ref int bitOffset, IntPtr unused) => false;

            public string CreateAddress(string drvName, ushort driverId, ushort equipId, string[] properties, uint type, ushort size, IntPtr unused) => string.Empty;

            public void Dispose()
            {
            }

            public string DriverExists(string drvName, IntPtr unused) => null;

            public string GetAddressConfig(string drvName, ushort driverId, ushort equipId, IntPtr unused) => null;

            public string GetAddressConfigLang(string drvName, ushort driverId, ushort equipId, string language, IntPtr unused) => null;

            public string[] GetAllMemberAddress(string drvName, ushort driverId, ushort equipId, string baseAddress, uint baseType, ushort itemCount, uint[][] parameters, uint version, IntPtr unused) => new string[0];

            public string GetDriverConfig(string drvName, IntPtr unused) => null;

            public string RebuildAddressString(string drvName, ushort driverId, ushort equipId, string address, uint type, ushort size, IntPtr unused) => string.Empty;

            public void RemoveDriver(string drvName, ushort driverId, IntPtr unused)
            {
            }

            public void RemoveEquipment(string drvName, ushort driverId, ushort equipId, IntPtr unused)
            {
            }

            public int SetAllProperties(string drvName, ushort driverId, IDictionary<string, string> properties, IntPtr unused) => 0;

            public int SetEquipmentAllProperties(string drvName, ushort driverId, ushort equipId, IDictionary<string, string> properties, IntPtr unused) => 0;

            public string[] SplitAddress(string drvName, ushort driverId, ushort equipId, string address, uint type, ushort size, IntPtr unused) => new string[0];

            public string ValidateAddress(string drvName, ushort driverId, ushort equipId, string address, uint type, ushort size, out ResultCode result, IntPtr unused)
            {
                result = ResultCode.ModuleNotFound;
                return string.Empty;
            }
        }
    }
}
