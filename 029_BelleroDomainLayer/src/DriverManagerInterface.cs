using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Bellero.DomainLayer.Helpers;
using System.IO;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Wrapper of CPP interface for drivers
    /// </summary>
    [CoverageExcludeAttribute]
    internal class DriverManagerInterface : IDriverManagerInterface
    {
        /// <summary>
        /// Driver Settings Accessor
        /// </summary>
        private IDriverSettingsAccessor driverSettingsAccessor;

        /// <summary>
        /// cpp Accessor
        /// </summary>
        private ICppAccessor cpp;

        /// <summary>
        /// Address information for the active/standby equipment
        /// </summary>
        private static Dictionary<uint, ushort> addressInfo = new Dictionary<uint, ushort>()
        {
            {1, 0},
            {2, 0},
            {3, 0},
            {5, 0},
            {7, 0},
            {8, 0},
            {10, 0},
            {11, 0},
            {13, 0},
            {14, 0},
            {15, 0},
            {16, 4},
            {17, 4},
            {18, 0},
            {19, 0},
            {20, 0},
            {21, 0},
            {4, 0},
            {12, 0},
            {9, 0},
            {6, 0},
        };

        /// <summary>
        /// keeps track of loaded driver & dll version in IO Manager
        /// </summary>
        private IDictionary<string, IDictionary<string, object>> _driverInfo;

        /// <summary>
        /// IResourceManager instance
        /// </summary>
        private IResourceManager _resourceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="Bellero.DomainLayer.DriverManagerInterface"/> class.
        /// </summary>
        /// <param name="accessor">IDriverSettingsAccessor instance</param>
        internal DriverManagerInterface(IDriverSettingsAccessor accessor, IResourceManager resourceManager)
        {
            // The exception's parameter name is the interface name, not the argument name.
            if (accessor == null)
            {
                throw new ArgumentNullException(nameof(IDriverSettingsAccessor));
            }

            if (resourceManager == null)
            {
                throw new ArgumentNullException(nameof(IResourceManager));
            }

            this.driverSettingsAccessor = accessor;
            this._resourceManager = resourceManager;
            // Initialization starts on a worker thread; callers must await Initialization before
            // they use cpp or DriverInfo, because both stay null until it has run.
            Initialization = InitializeAsync();
        }

        /// <summary>
        /// Awaitable task that ensures initialization is complete
        /// </summary>
        public Task Initialization { get; }

        /// <summary>
        /// Holds the cached driver list once initialization succeeds; it stays empty when the
        /// native accessor is not valid.
        /// </summary>
        public IDictionary<string, IDictionary<string, object>> DriverInfo
        {
            get { return _driverInfo; }
        }

        /// <summary>
        /// Gets the time when the driver info list was last updated
        /// </summary>
        /// <value>The time stamp or null</value>
        public string TimeStamp { get; private set; }

        /// <summary>
        /// Calculates the address.
        /// </summary>
        /// <param name="equipment">equipment value</param>
        /// <param name="startAddress">start address</param>
        /// <param name="bitOffset">bit offset</param>
        /// <param name="type">Type of the register</param>
        /// <returns>Address value</returns>
        public string CalculateAddress(IEquipment equipment, string startAddress, uint bitOffset, VariableTypes type)
        {
            // A VariableTypes value missing from the mapper throws KeyNotFoundException.
            uint typeInfo = VariableDataTypeMapper.Mapper[type.ToString()];

            // Equipment whose parent is not a driver gets an empty address rather than an
            // exception.
            if (equipment.Parent is IDriver driver)
            {
                return cpp.CalculateAddress(driver.ModuleName, (ushort)driver.ID,
                                                (ushort)equipment.ID, startAddress, typeInfo,
                                                bitOffset, IntPtr.Zero);
            }

            return string.Empty;
        }

        /// <summary>
        /// Calculates the number of bits between 2 addresses in their current offset
        /// </summary>
        /// <param name="equipment">Equipment in which the Addresses are located</param>
        /// <param name="startAddress">Origin Address</param>
        /// <param name="nextAddress">Address</param>
        /// <param name="bitOffset">Between start and end Address</param>
        /// <returns>True if calculation could be calculated else false</returns>
        /// <param name="type">variable Type</param>
        public bool CalculateAddressOffset(IEquipment equipment, string startAddress, string nextAddress,
            ref int bitOffset, VariableTypes type)
        {
            uint typeInfo = VariableDataTypeMapper.Mapper[type.ToString()];

            if (equipment.Parent is IDriver parent)
            {
                return cpp.CalculateAddressOffset(parent.ModuleName, (ushort)parent.ID, (ushort)equipment.ID, startAddress, typeInfo, nextAddress, ref bitOffset, IntPtr.Zero);
            }

            return false;
        }

        /// <summary>
        /// Creates the address.
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <param name="properties">properties</param>
        /// <param name="type">type</param>
        /// <returns>Address string</returns>
        public string CreateAddress(IEquipment equipment, string[] properties, VariableTypes type)
        {
            IDriver driver;
            // driver is null when the equipment's parent is not an IDriver, so the next line then
            // throws a NullReferenceException.
            ushort addressType = GetAddressInformation(equipment, type, out uint typeInfo, out driver);

            return cpp.CreateAddress(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID,
                                        properties, typeInfo, addressType, IntPtr.Zero);
        }

        /// <summary>
        /// Disposes this instance
        /// </summary>
        public void Dispose()
        {
            // Throws if called before initialization has assigned cpp.
            cpp.Dispose();
        }

        /// <summary>
        /// Gets the address config language.
        /// </summary>
        /// <param name="driverModuleName">Name of the driver module.</param>
        /// <param name="driverId">The driver identifier.</param>
        /// <param name="equipId">The equip identifier.</param>
        /// <param name="unused">The unused.</param>
        /// <returns>Driver XML file</returns>
        public string GetAddressConfigLang(string driverModuleName, ushort driverId, ushort equipId, IntPtr unused)
        {
            string driverXml = cpp.GetAddressConfig(driverModuleName, driverId, equipId, unused);

            if (!string.IsNullOrEmpty(driverXml))
            {
                // The raw address XML is merged with the text for the current UI language; an
                // empty config returns null.
                return Common.XDocLangConversion(driverXml, cpp.GetAddressConfigLang(driverModuleName, driverId, equipId, _resourceManager.GetCurrentLanguage(), unused));
            }

            return null;
        }

        /// <summary>
        /// Gets all member addresses of the complexType.
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <param name="baseAddress">base address</param>
        /// <param name="baseType">base type</param>
        /// <param name="paramTypes">param types</param>
        /// <param name="version">version</param>
        /// <param name="addressBytes">param sizes</param>
        /// <returns>Array of address</returns>
        public string[] GetAllMemberAddress(IEquipment equipment, string baseAddress, VariableTypes baseType, VariableTypes[] paramTypes, uint version, uint[] addressBytes)
        {
            // Fills two parallel arrays: row 0 holds the mapped type codes, row 1 the byte sizes,
            // with each index matching paramTypes.
            uint[] derivittion = new uint[paramTypes.Length];
            for (int i = 0; i < paramTypes.Length; i++)
            {
                derivittion[i] = VariableDataTypeMapper.Mapper[paramTypes[i].ToString()];
                // A size of 0 is replaced by the default from addressInfo; with types 16 and 17
                // that gives 4, and with the other listed types it gives 0. The caller's
                // addressBytes array is changed in place, and it must be at least as long as
                // paramTypes.
                addressBytes[i] = addressBytes[i] == 0 ? addressInfo[(uint)paramTypes[i]] : addressBytes[i];
            }

            uint[][] typeInfo = { derivittion, addressBytes };

            if (equipment.Parent is IDriver driver)
            {
                return cpp.GetAllMemberAddress(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID,
                                                    baseAddress, VariableDataTypeMapper.Mapper[baseType.ToString()], (ushort)paramTypes.Length, typeInfo, version, IntPtr.Zero);
            }

            // Reached when the equipment's parent is not a driver.
            throw new ArgumentNullException();
        }

        /// <summary>
        /// Rebuilds the address string.
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <param name="address">address</param>
        /// <param name="type">type</param>
        /// <returns>Address string</returns>
        public string RebuildAddressString(IEquipment equipment, string address, VariableTypes type)
        {
            IDriver driver;
            ushort addressType = GetAddressInformation(equipment, type, out uint typeInfo, out driver);

            return cpp.RebuildAddressString(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, address, typeInfo, addressType, IntPtr.Zero);
        }

        /// <summary>
        /// Registers the driver.
        /// </summary>
        /// <param name="driver">driver</param>
        public void RegisterDriver(IDriver driver)
        {
            IDictionary<string, string> properties = GetDriverProperties(driver);
            // The driver is added first and then given all of its properties, so the properties
            // apply to an entry that already exists.
            cpp.AddDriver(driver.ModuleName, (ushort)driver.ID, properties, IntPtr.Zero);
            cpp.SetAllProperties(driver.ModuleName, (ushort)driver.ID, properties, IntPtr.Zero);
        }

        /// <summary>
        /// Registers the equipment.
        /// </summary>
        /// <param name="driver">driver</param>
        /// <param name="equipment">equipment</param>
        public void RegisterEquipment(IDriver driver, IEquipment equipment)
        {
            IDictionary<string, string> properties = GetEquipmentProperties(equipment);
            // The equipment is added first and then its properties are set, in the same order as
            // for drivers.
            cpp.AddEquipment(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, properties, IntPtr.Zero);
            cpp.SetEquipmentAllProperties(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, properties, IntPtr.Zero);
        }

        /// <summary>
        /// Splits the address.
        /// </summary>
        /// <param name="driver">driver</param>
        /// <param name="equipment">equipment</param>
        /// <param name="address">address</param>
        /// <param name="type">type</param>
        /// <returns>Address</returns>
        public string[] SplitAddress(IDriver driver, IEquipment equipment, string address, VariableTypes type)
        {
            // a bug in CPP moduel where they are using address type for identification purpose, so maintaining mapping at engineering level until it is resolved at CPP level
            ushort addressType = addressInfo[(uint)type];
            // The type must be both a key in addressInfo and in the mapper, or a
            // KeyNotFoundException is thrown.
            uint typeInfo = VariableDataTypeMapper.Mapper[type.ToString()];
            return cpp.SplitAddress(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, address, typeInfo, addressType, IntPtr.Zero);
        }

        /// <summary>
        /// Unregisters the driver.
        /// </summary>
        /// <param name="driver">driver</param>
        public void UnregisterDriver(IDriver driver)
        {
            cpp.RemoveDriver(driver.ModuleName, (ushort)driver.ID, IntPtr.Zero);
        }

        /// <summary>
        /// Unregisters the equipment.
        /// </summary>
        /// <param name="equipment">equipment</param>
        /// <param name="driver">driver</param>
        public void UnregisterEquipment(IEquipment equipment, IDriver driver)
        {
            cpp.RemoveEquipment(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, IntPtr.Zero);
        }

        /// <summary>
        /// Updates the properties of DriverInfo.
        /// </summary>
        /// <param name="driver">driverInfo</param>
        public void UpdateDriverProperties(IDriver driver)
        {
            IDictionary<string, string> properties = GetDriverProperties(driver);
            cpp.SetAllProperties(driver.ModuleName, (ushort)driver.ID, properties, IntPtr.Zero);
        }

        /// <summary>
        /// Updates the equipment properties.
        /// </summary>
        /// <param name="driver">The driver which contains the equipment</param>
        /// <param name="equipment">The equipment</param>
        /// <returns>The result</returns>
        public int UpdateEquipmentProperties(IDriver driver, IEquipment equipment)
        {
            IDictionary<string, string> properties = GetEquipmentProperties(equipment);
            return cpp.SetEquipmentAllProperties(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, properties, IntPtr.Zero);
        }

        /// <summary>
        /// Validates the address property.
        /// </summary>
        /// <param name="driver">driver</param>
        /// <param name="equipment">equipment</param>
        /// <param name="type">type</param>
        /// <param name="address">address</param>
        /// <returns>Result code</returns>
        public ResultCode ValidateAddress(IDriver driver, IEquipment equipment, VariableTypes type, string address)
        {
            // ModuleNotFound is returned when the type has no mapping and the native call is
            // skipped.
            ResultCode resultCode = Interface.ResultCode.ModuleNotFound;
            string variableType = Convert.ToString(type, CultureInfo.InvariantCulture);
            if (VariableDataTypeMapper.Mapper.ContainsKey(variableType))
            {
                // addressInfo is indexed without a check, so a type the mapper knows but
                // addressInfo does not still throws.
                cpp.ValidateAddress(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, address,
                    VariableDataTypeMapper.Mapper[variableType], addressInfo[(uint)type], out resultCode, IntPtr.Zero);
            }
            return resultCode;
        }

        /// <summary>
        /// Gets the address Value.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <param name="type">The type.</param>
        /// <param name="typeInfo">The type information.</param>
        /// <param name="driver">The driver.</param>
        /// <returns>Address Type</returns>
        private static ushort GetAddressInformation(IEquipment equipment, VariableTypes type, out uint typeInfo, out IDriver driver)
        {
            // a bug in CPP moduel where they are using address type for identification purpose, so maintaining mapping at engineering level until it is resolved at CPP level
            ushort addressType = addressInfo[(uint)type];
            typeInfo = VariableDataTypeMapper.Mapper[type.ToString()];
            driver = equipment.Parent as IDriver;
            return addressType;
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>The property value as string</returns>
        private static string GetPropertyValue(IProperty property)
        {
            if (property.Value == null)
            {
                return string.Empty;
            }

            var valueContainer = property.Value as IValueContainer;
            if (valueContainer != null)
            {
                var baseType = property.GetValueOrDefault("BaseType");
                // When a Bool property has an Integer base type, it is sent as "1" or "0"; text
                // that does not parse as a bool gives "0".
                if (property.Type == "Bool" && baseType?.ToString() == "Integer")
                {
                    Boolean.TryParse(valueContainer.Data.ToString(), out bool value);
                    return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
                }

                return valueContainer.Data.ToString();
            }

            return property.Value.ToString();
        }

        /// <summary>
        /// Gets the driver properties.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>Driver properties as dictionary</returns>
        private IDictionary<string, string> GetDriverProperties(IDriver driver)
        {
            IDictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Name", driver.Name);
            properties.Add(@"InternalName", driver.InternalName);
            properties.Add(@"ModuleName", driver.ModuleName);
            properties.Add(@"ID", driver.ID.ToString(CultureInfo.InvariantCulture));
            // The fixed keys added above take precedence, and a property with the same name is
            // skipped. Values that are not strings are sent as empty strings.
            foreach (var property in driver.Properties)
            {
                if (!properties.ContainsKey(property.Name))
                {
                    properties.Add(property.Name, driver.Properties[property.Name] as string ?? string.Empty);
                }
            }

            return properties;
        }

        /// <summary>
        /// Gets the equipment properties.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <returns>The equipment properties</returns>
        private IDictionary<string, string> GetEquipmentProperties(IEquipment equipment)
        {
            IDictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("Name", equipment.Name);
            properties.Add("InternalName", equipment.InternalName);
            properties.Add("ID", equipment.ID.ToString(CultureInfo.InvariantCulture));
            List<IProperty> listOfProperties = new List<IProperty>();
            // Nested properties are flattened into one list; only the first occurrence of a name
            // is kept, so descendants never overwrite an earlier entry.
            CommonHelper.PropertiesDescendantsAndSelf(equipment.Properties, listOfProperties);
            foreach (var property in listOfProperties)
            {
                if (!properties.ContainsKey(property.Name))
                {
                    properties.Add(property.Name, GetPropertyValue(property));
                }
            }

            return properties;
        }

        internal class DriverDllInfo
        {
            internal string DllName;
            internal string TimeStamp;
        }

        /// <summary>
        /// Asynchronously initializes the driver manager interface
        /// </summary>
        /// <returns>Awaitable task</returns>
        private async Task InitializeAsync()
        {
            await Task.Run(() => InitializeDriverManagerInterface()).ConfigureAwait(continueOnCapturedContext: false);
        }

        private void InitializeDriverManagerInterface()
        {
            try
            {
                string appDataSettingPath = DomainLayerUtilities.GetAppDataSettingPath();
                string driversInfoPath = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "IOManager");
                string cacheFileName = Path.Combine(appDataSettingPath, "Drivers.xml");
                _driverInfo = new Dictionary<string, IDictionary<string, object>>();
                // When the accessor is invalid, the method returns early, leaving DriverInfo empty
                // and TimeStamp null.
                cpp = CppAccessorFactory.Create(driversInfoPath);
                if (!cpp.Valid)
                {
                    return;
                }
                // The cache has to be rebuilt or validated before it is read, so the dictionary
                // reflects the installed driver DLLs.
                CreateCacheFile(cpp, cacheFileName, appDataSettingPath, driversInfoPath);
                if (File.Exists(cacheFileName))
                {
                    _driverInfo = driverSettingsAccessor.CreateDriverDictionary(cacheFileName);
                    // This records the time the cache was loaded, not the time the file was
                    // written.
                    TimeStamp = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"DriverManagerInterface: Exception in constructor. Exception: {ex.Message}");
                // The exception is rethrown, so the Initialization task faults and awaiting it
                // surfaces the error.
                throw;
            }
        }

        private void CreateCacheFile(ICppAccessor cppAccessor, string cacheFileName, string appDataSettingPath, string driversInfoPath)
        {
            try
            {
                bool build = false;
                if (!File.Exists(cacheFileName))
                {
                    build = true;
                }
                else
                {
                    try
                    {
                        // cache file exists, check if valid
                        if (!driverSettingsAccessor.IsValidVersion(cacheFileName, "0.0.3"))
                        {
                            File.Delete(cacheFileName);
                            build = true;
                        }
                    }
                    catch
                    {
                        // A cache that cannot be read is treated the same as an outdated one.
                        File.Delete(cacheFileName);
                        build = true;
                    }
                }

                // cache file is valid, check if it contains the latest dlls
                string driversPath = Path.Combine(driversInfoPath, "Drivers");
                if (!build)
                {
                    var driversList = driverSettingsAccessor.BuildDriverList(cacheFileName);
                    foreach (var driver in driversList)
                    {
                        string dllVersion = cppAccessor.DriverExists(driver.Value.Item1, IntPtr.Zero);
                        // A rebuild is triggered when a cached DLL is gone or its version string
                        // differs from the recorded one.
                        if (string.IsNullOrEmpty(dllVersion) || dllVersion != driver.Value.Item2)
                        {
                            build = true;
                            break;
                        }
                    }

                    if (!build)
                    {
                        var dlls = driversList.ToDictionary(kvp => kvp.Value.Item1, kvp => kvp.Key);
                        var info = new DirectoryInfo(driversPath);
                        // A driver folder with no entry in the cache means a new driver was
                        // installed, so the cache is rebuilt.
                        if (info.EnumerateDirectories().Any(dir => !dlls.ContainsKey(dir.Name)))
                        {
                            build = true;
                        }
                    }
                }

                if (build)
                {
                    CreateFile(cppAccessor, cacheFileName, appDataSettingPath, driversPath);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"File Creation/ Update unsuccessful due to {ex.Message}");
                throw;
            }
        }

        private void CreateFile(ICppAccessor cppAccessor, string cacheFileName, string appDataSettingPath, string rtdllPath)
        {
            // Creates the settings folder in case this is the first run, when it does not exist
            // yet.
            Directory.CreateDirectory(appDataSettingPath);
            var info = new DirectoryInfo(rtdllPath);
            var rtdllDirectories = info.EnumerateDirectories();
            // The DLLs that could not be read are only traced; the cache is still written with the
            // rest.
            var filesNotCreated = driverSettingsAccessor.CreateFile(rtdllDirectories, cacheFileName, "0.0.3", s => cppAccessor.DriverExists(s, IntPtr.Zero), s => cppAccessor.GetDriverConfig(s, IntPtr.Zero)).ToList();
            if (filesNotCreated.Any())
            {
                foreach (string file in filesNotCreated)
                {
                    Trace.WriteLine(file);
                }
            }
        }
    }
}
