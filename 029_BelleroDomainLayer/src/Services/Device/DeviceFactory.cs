/*
 * Builds driver and equipment models from three sources: name/value rows of project database
 * tables, the driver catalog that the driver manager exposes through DriverInfo, and dictionaries
 * that arrive from the UI. Each path first finds the driver's catalog node and the equipment node
 * under its "Children" list. It seeds default properties and conditions from that node through the
 * device property factory, then lays the stored values over them. Validation rules are registered
 * by publishing events on the event publisher rather than being attached directly. Frame lists
 * stored as JSON are rebuilt as list values, with read and write function code text mapped to enum
 * indices. The factory holds no state of its own beyond the injected services.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Device;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.Utilities;
using Codeplex.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.Validations;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Services.Device
{
    /// <summary>
    /// Every method reads the driver catalog through _driverManager.DriverInfo at call time, so the
    /// results follow whatever the driver manager holds when each call is made.
    /// </summary>
    internal class DeviceFactory : IDeviceFactory
    {
        private IDevicePropertyFactory _devicePropertyFactory;
        private IDriverManagerInterface _driverManager;
        private IEventPublisher _eventPublisher;
        /// <summary>
        /// Passed only to the Driver and Equipment constructors used by the UI-data paths
        /// (CreateDriverModelFromData and CreateEquipmentFromData); the database and catalog paths
        /// use the constructors without it.
        /// </summary>
        private IPropertyFactory _propFactory;
        private IScriptAccessService _scriptAccessService;
        /// <summary>
        /// Rejects a null driver manager, device property factory, script service or event
        /// publisher with ArgumentNullException before any field is assigned.
        /// </summary>
        public DeviceFactory(IDriverManagerInterface driverManager,
            IDevicePropertyFactory devicePropertyFactory,
            IPropertyFactory propFactory,
            IScriptAccessService scriptService,
            IEventPublisher eventPublisher
            )
        {
            if (driverManager == null)
            {
                throw new ArgumentNullException("driverManager");
            }

            if (devicePropertyFactory == null)
            {
                throw new ArgumentNullException("devicePropertyFactory");
            }

            if (scriptService == null)
            {
                throw new ArgumentNullException("scriptService");
            }

            if (eventPublisher == null)
            {
                throw new ArgumentNullException("eventPublisher");
            }

            this._driverManager = driverManager;
            this._devicePropertyFactory = devicePropertyFactory;
            this._scriptAccessService = scriptService;
            this._eventPublisher = eventPublisher;
            this._propFactory = propFactory;
        }
        /// <summary>
        /// Create Driver based on the rows of a driver configuration table
        /// </summary>
        /// <param name="dbConnection">Connection to the project database</param>
        /// <param name="driverConfigTableName">Name of Driver table</param>
        /// <returns> IDriver </returns>
        public IDriver CreateDriver(IDbConnection dbConnection, string driverConfigTableName)
        {
            Driver driver = new Driver(_scriptAccessService, _eventPublisher);
            var propertyNameValuePairs = new Dictionary<string, object>();

            // A table name cannot be bound as a SQL parameter, so it is inlined after
            // QuoteIdentifier wraps it in double quotes and doubles any embedded quote; formatting
            // uses the invariant culture.
            var sql = FormattableString.Invariant(FormattableStringFactory.Create("SELECT * FROM {0}", QuoteIdentifier(driverConfigTableName)));
            IEnumerable<IDataRecord> results = DbExecutor.ExecuteReader(dbConnection, sql, null, CommandType.Text, CommandBehavior.Default);
            // Each row is a Name/Value pair. Known names set driver fields directly and skip to
            // the next row, and all other names are collected for AddDriverProperties. If a known
            // name repeats, the later row overwrites the field.
            foreach (IDataRecord record in results)
            {
                string key = record["Name"] as string;
                // Rows whose Name column is null, not a string or empty are ignored.
                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                switch (key)
                {
                    case "InternalName":
                        driver.InternalName = record["Value"] as string;
                        continue;

                    case "ID":
                        // The Value column must be a string holding an integer: a non-string value
                        // becomes null through "as" and makes int.Parse throw
                        // ArgumentNullException, and text such as "abc" throws FormatException.
                        driver.ID = int.Parse(record["Value"] as string, CultureInfo.InvariantCulture);
                        continue;

                    case "DriverName":
                        driver.Name = record["Value"] as string;
                        continue;

                    case "ModuleName":
                        driver.ModuleName = record["Value"] as string;
                        continue;

                    case "PortName":
                        driver.PortName = record["Value"] as string;
                        continue;

                    case "EquipmentInternalName":
                        driver.EquipmentInternalName = record["Value"] as string;
                        continue;

                    default:
                        // Dictionary.Add throws ArgumentException if two rows share the same
                        // unrecognised name, which aborts the whole load.
                        propertyNameValuePairs.Add(key, record["Value"]);
                        break;
                }
            }

            // Applied only after all rows are read, because AddDriverProperties needs InternalName
            // to find the catalog node, and the InternalName row may appear anywhere in the table.
            AddDriverProperties(propertyNameValuePairs, ref driver);
            return driver;
        }

        /// <summary>
        /// Builds a new driver from catalog data alone. It returns null when the driver name has no
        /// catalog entry or that entry's Children is not a list of dictionaries. The equipment name
        /// is stored without being looked up.
        /// </summary>
        public IDriver CreateDriver(int id, string driverName, string manufacturerName, string equipmentName, string portName)
        {
            IDictionary<string, object> driverInfo;
            IList<IDictionary<string, object>> equipmentNode;
            if (!TryGetDriverAndEquipmentNode(driverName, equipmentName, out driverInfo, out equipmentNode))
            {
                return null;
            }
            // ModuleName and Type are read with the dictionary indexer, so the catalog node must
            // contain both keys.
            var driver = new Driver(_scriptAccessService, _eventPublisher)
            {
                ID = id,
                Name = driverName,
                ModuleName = driverInfo["ModuleName"] as string,
                EquipmentInternalName = equipmentName,
                InternalName = driverInfo["Type"] as string,
                ManufacturerName = manufacturerName,
                PortName = portName
            };
            // Defaults are assigned before conditions and validation, so validation is registered
            // against the property set that exists after Defaults is filled.
            driver.Properties.Defaults = GetDefaultPropertiesFromPropertyInfo(driverInfo);
            driver.PropertyConditions = GetPropertyConditions(driverInfo);
            InitializeValidationFunctions(driver, driverInfo);
            return driver;
        }

        /// <summary>
        /// Create Driver model from the data in JSON format.
        /// </summary>
        /// <param name="data">Data received from the UI in JSON format.</param>
        /// <param name="isEmptyRowRequired"> To specify equipments should be added to Driver or not.</param>
        /// <returns>Returns an instance of <see cref="IDriver"/> </returns>
        public IDriver CreateDriverModelFromData(IDictionary<string, object> data, bool isEmptyRowRequired = true)
        {
            // Returns null for null data and also when the catalog lookup fails. A missing
            // EquipmentInternalName or InternalName key leaves that name as an empty string, which
            // is then used for the lookup.
            Driver driver = null;
            if (data != null)
            {
                var equipmentName = string.Empty;
                var driverName = string.Empty;
                if (data.ContainsKey("EquipmentInternalName"))
                {
                    equipmentName = data["EquipmentInternalName"] as string;
                }

                if (data.ContainsKey("InternalName"))
                {
                    driverName = data["InternalName"] as string;
                }


                IDictionary<string, object> driverInfo;
                IList<IDictionary<string, object>> equipmentNode;
                if (!TryGetDriverAndEquipmentNode(driverName, equipmentName, out driverInfo, out equipmentNode))
                {
                    return null;
                }

                driver = new Driver(_propFactory, _scriptAccessService, _eventPublisher)
                {
                    EquipmentInternalName = equipmentName,
                    InternalName = driverName,
                };
                driver.Properties.Defaults = GetDefaultPropertiesFromPropertyInfo(driverInfo);
                driver.PropertyConditions = GetPropertyConditions(driverInfo);
                InitializeValidationFunctions(driver, driverInfo);
                // Runs after the defaults, conditions and validation are set up from the catalog
                // node.
                driver.FromDictionary(data);
                // Equipment models are built from data["Children"] in every case.
                // isEmptyRowRequired decides only whether they are parented and added, so when it
                // is false the returned driver has no equipment from the data. Children entries
                // that fail to resolve are already dropped by CreateEquipmentsFromData.
                CreateEquipmentsFromData(data, driver, equipmentNode).ForEach(
                    (equipment) =>
                    {
                        if (isEmptyRowRequired)
                        {
                            equipment.Parent = driver;
                            driver.AddEquipment(equipment);
                        }
                    }
                );
            }
            return driver;
        }

        /// <summary>
        /// Returns null at the first failed step: null driver, no catalog entry for the driver, no
        /// equipment node whose Type equals the driver's EquipmentInternalName, or an empty
        /// DisplayName. Each equipment node is expected to have a Type key, because the indexer is
        /// used in the search.
        /// </summary>
        public IEquipment CreateEquipment(int id, IDriver driver)
        {
            Equipment equipment = null;
            if (driver == null)
            {
                return equipment;
            }
            IDictionary<string, object> driverInfo;
            IList<IDictionary<string, object>> equipmentNode;
            string internalName = driver.InternalName;
            string equipmentName = driver.EquipmentInternalName;
            if (!TryGetDriverAndEquipmentNode(internalName, equipmentName, out driverInfo, out equipmentNode))
            {
                return equipment;
            }

            IDictionary<string, object> equipmentData = equipmentNode.FirstOrDefault(
                x => (x["Type"] as string) == equipmentName);
            if (equipmentData == null)
            {
                return equipment;
            }
            // Set Loopback to the 127.0.0.1 if the IP info isn't existed in Driver Information datas;
            SetIpAddressToDefault(equipmentData);

            string displayName = equipmentData["DisplayName"] as string;
            if (string.IsNullOrEmpty(displayName))
            {
                return equipment;
            }
            equipment = new Equipment(_scriptAccessService, _eventPublisher)
            {
                ID = id,
                InternalName = equipmentName
            };
            equipment.Parent = driver;
            // The catalog display name is passed through NameValidationHelper before it becomes
            // the equipment name; ID and InternalName are set in the initializer and Parent before
            // the properties are seeded.
            displayName = NameValidationHelper.EquipmentRenameForInvalidCharacters(displayName);
            equipment.Name = displayName;
            SetEquipmentProperties(equipment, equipmentData);

            return equipment;
        }

        /// <summary>
        /// Create Equipment based on the rows of an equipment table
        /// </summary>
        /// <param name="dbConnection">Connection to the project database</param>
        /// <param name="equipmentTableName">Name of Equipment table</param>
        /// <param name="driver">IDriver that this equipment will belong to</param>
        /// <returns> IEquipment </returns>
        public IEquipment CreateEquipment(IDbConnection dbConnection, string equipmentTableName, IDriver driver)
        {
            Equipment equipment = new Equipment(_scriptAccessService, _eventPublisher);
            equipment.Parent = driver;
            var equipmentPropertyNameValuePairs = new Dictionary<string, object>();

            var sql = FormattableString.Invariant(FormattableStringFactory.Create("SELECT * FROM {0}", QuoteIdentifier(equipmentTableName)));
            IEnumerable<IDataRecord> results = DbExecutor.ExecuteReader(dbConnection, sql, null, CommandType.Text, CommandBehavior.Default);
            foreach (IDataRecord record in results)
            {
                GetCheckSum(record, equipment, equipmentPropertyNameValuePairs);
            }

            AddEquipmentProperties(equipmentPropertyNameValuePairs, driver, ref equipment);
            return equipment;
        }

        /// <summary>
        /// Create Equipment model from the data in JSON format.
        /// </summary>
        /// <param name="data">Data received from the UI in JSON format.</param>
        /// <param name="driver">Driver whose Equipment is to created.</param>
        /// <param name="equipmentsData">Data of all the equipments that is to be included in Driver model.</param>
        /// <returns>Returns an instance of <see cref="IEquipment"/> </returns>
        public IEquipment CreateEquipmentFromData(IDictionary<string, object> data, IDriver driver, IList<IDictionary<string, object>> equipmentsData)
        {
            int id;
            Equipment equipment = null;

            if (data != null)
            {
                // data must contain an ID key with a non-null value. Text that does not parse
                // leaves id at 0, because int.TryParse sets its out value to 0 on failure.
                _ = int.TryParse(data["ID"].ToString(), out id);

                string equipmentName = string.Empty;
                if (data.ContainsKey("InternalName"))
                {
                    equipmentName = data["InternalName"] as string;
                }

                // CreateEquipmentsFromData passes the node list it already found, which avoids a
                // second lookup for each child. A null list triggers a lookup by the driver's
                // InternalName, and a null driver passes a null name.
                if (equipmentsData == null)
                {
                    IDictionary<string, object> driverInfo;
                    if (!TryGetDriverAndEquipmentNode(driver?.InternalName, equipmentName, out driverInfo, out equipmentsData))
                    {
                        return equipment;
                    }
                }

                IDictionary<string, object> equipmentData = equipmentsData.FirstOrDefault(
                    x => (x["Type"] as string) == equipmentName);
                if (equipmentData == null)
                {
                    return equipment;
                }

                string displayName = equipmentData["DisplayName"] as string;
                if (string.IsNullOrEmpty(displayName))
                {
                    return equipment;
                }
                // Unlike CreateEquipment(int, IDriver), the catalog DisplayName is used as it
                // stands, with no NameValidationHelper step and no IP default. FromDictionary then
                // runs after the catalog properties and Parent are in place.
                equipment = new Equipment(_propFactory, _scriptAccessService, _eventPublisher)
                {
                    ID = id,
                    Name = displayName,
                    InternalName = equipmentName
                };
                SetEquipmentProperties(equipment, equipmentData);
                equipment.Parent = driver;
                equipment.FromDictionary(data);
            }
            return equipment;
        }

        /// <summary>
        /// data must be non-null because ContainsKey is called on it. Children is used only when it
        /// is exactly a List&lt;object&gt;. Entries that are not Dictionary&lt;string, object&gt;
        /// reach CreateEquipmentFromData as null and come back null, so they are skipped along with
        /// failed lookups, and the output keeps the input order.
        /// </summary>
        public List<IEquipment> CreateEquipmentsFromData(IDictionary<string, object> data, IDriver driver, IList<IDictionary<string, object>> equipmentsData)
        {
            List<IEquipment> equipments = new List<IEquipment>();
            if (data.ContainsKey("Children") && data["Children"] != null)
            {
                List<object> childDevices = data["Children"] as List<object>;
                if (childDevices != null)
                {
                    foreach (var child in childDevices)
                    {
                        Dictionary<string, object> childDevice = child as Dictionary<string, object>;
                        IEquipment equipment = CreateEquipmentFromData(childDevice, driver, equipmentsData);
                        if (equipment != null)
                        {
                            equipments.Add(equipment);
                        }
                    }
                }
            }
            return equipments;
        }

        /// <summary>
        /// Returns Address Information.
        /// </summary>
        /// <param name="driver">Driver</param>
        /// <param name="equipment">Equipment</param>
        /// <param name="dataType">Property data type.</param>
        /// <returns>Address Information.</returns>
        public IProperty GetDeviceAddress(IDriver driver, IEquipment equipment, VariableTypes dataType, out IDictionary<string, string> condtionProperties)
        {
            condtionProperties = null;
            var addrConfig = _driverManager.GetAddressConfigLang(driver.ModuleName, (ushort)driver.ID, (ushort)equipment.ID, IntPtr.Zero);
            if (!string.IsNullOrEmpty(addrConfig))
            {
                return _devicePropertyFactory.GetDeviceAddressProperty(XDocument.Parse(addrConfig).CreateNavigator(), dataType, out condtionProperties);
            }

            return null;
        }

        /// <summary>
        /// Both limits stay 0 when the catalog lookup fails. The values are unboxed with an (int)
        /// cast, so the catalog must store them as boxed int; a boxed long, for example, would
        /// throw InvalidCastException.
        /// </summary>
        public void GetDriverEquipmentMaxLimits(IDriver driver, out int maxDrivers, out int maxEquipments)
        {
            maxDrivers = 0;
            maxEquipments = 0;
            IDictionary<string, object> driverInfo;
            IList<IDictionary<string, object>> equipmentNode;
            if (!TryGetDriverAndEquipmentNode(driver.InternalName, driver.EquipmentInternalName, out driverInfo, out equipmentNode))
            {
                return;
            }
            maxDrivers = (int)driverInfo["MaxAllowedDriver"];
            maxEquipments = (int)driverInfo["MaxAllowedEquipment"];
        }


        /// <summary>
        /// Returns one string for each child, in child order. Int, Bool and Enum values are
        /// formatted with the invariant culture: a Bool gives "True" or "False", and an Enum gives
        /// its integer index. A child whose runtime value type does not match its Type text yields
        /// null through the "as" casts.
        /// </summary>
        public string[] GetPropertyListFromIProperty(IPropertyValue property)
        {
            List<string> values = new List<string>();
            string value = "";
            foreach (IProperty propertyValue in property.Children)
            {
                if (propertyValue.Value != null)
                {
                    switch (propertyValue.Type)
                    {
                        case "Int":
                            value = ((propertyValue.Value as IntValue)?.Value)?.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "String":
                            value = (propertyValue.Value as StringValue)?.Value;
                            break;

                        case "Bool":
                            value = ((propertyValue.Value as BoolValue)?.Value)?.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "Enum":
                            value = ((propertyValue.Value as EnumValue)?.Value)?.ToString(CultureInfo.InvariantCulture);
                            break;

                        default:
                            break;
                    }
                }

                values.Add(value);
            }

            return values.ToArray();
        }

        /// <summary>
        /// Update the checksum properties of equipment
        /// </summary>
        /// <param name="equipment">Equipment whose checksumproperties are to be updated.</param>
        /// <param name="checksumDictionary"> Collection containing updated checksum properties.</param>
        public void UpdateChecksumProperties(IEquipment equipment, IDictionary<string, string> checksumDictionary)
        {
            // All six keys must be present. A missing key makes the indexer throw partway through,
            // leaving the fields assigned before it already changed. SL_ExternalFileName is not
            // touched here.
            equipment.ChecksumValues.SL_Cid = checksumDictionary["CID"];
            equipment.ChecksumValues.SL_Mid = checksumDictionary["MID"];
            equipment.ChecksumValues.SL_Aid = checksumDictionary["AID"];
            equipment.ChecksumValues.SL_Lid = checksumDictionary["LID"];
            equipment.ChecksumValues.SL_Did = checksumDictionary["DID"];
            equipment.ChecksumValues.SL_UsesComplexType = checksumDictionary["SL_USESCOMPLEXTYPE"];
        }

        /// <summary>
        /// Never throws on bad text: "abc" gives 0 for int and false for bool, because TryParse
        /// reports failure and default(T) is returned.
        /// </summary>
        private static T GetPropertyValue<T>(string s)
        {
            T value;
            if (TryParse<T>(s, out value))
            {
                return value;
            }
            return default(T);
        }

        /// <summary>
        /// Doubles embedded quotes and wraps the result in quotes, for example a"b becomes "a""b".
        /// A null name becomes "", the quoted empty identifier.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Finds the driver's Flow property and matches the stored text against its enum
        /// DisplayText. On a match, the item's integer value is written under item.Key. Otherwise
        /// the enum's items are replaced by a single item with value -1 that shows the stored text,
        /// Data is set to -1, and null is returned. Nothing happens if Flow is missing or is not an
        /// EnumValue.
        /// </summary>
        private static IEnumValueItem SetDriverFlowProperty(KeyValuePair<string, object> item, Driver driver)
        {
            IEnumValueItem itemValue = null;
            var flowProp = driver.Properties?.FirstOrDefault(x => x.Name == "Flow")?.Value;
            if (flowProp is EnumValue flowEnumyValue)
            {
                var value = flowEnumyValue.EnumItems?.FirstOrDefault(x => x.DisplayText.Equals(item.Value.ToString()));
                itemValue = value;
                if (itemValue != null)
                {
                    driver.Properties[item.Key] = itemValue.Value;
                }
                else
                {
                    var FlowEnumValue = new List<EnumValueItem>();
                    EnumValueItem unknownFlowItem = new EnumValueItem(-1, item.Value.ToString(), null, null);
                    FlowEnumValue.Add(unknownFlowItem);
                    flowEnumyValue.Data = -1;
                    flowEnumyValue.EnumItems = FlowEnumValue;
                }
            }
            return itemValue;
        }

        /// <summary>
        /// Uses a fixed two-item list where index 0 is "RI" and index 1 is "VCC", so stored text
        /// "VCC" writes 1 under item.Key. Text that matches neither item writes nothing and returns
        /// null.
        /// </summary>
        private static IEnumValueItem SetDriverVCCProperty(KeyValuePair<string, object> item, Driver driver)
        {
            IEnumValueItem itemValue;
            var VCCEnumValue = new List<EnumValueItem>();
            foreach (string VCCValue in new string[] { "RI", "VCC" })
            {
                EnumValueItem value = new EnumValueItem(VCCEnumValue.Count, VCCValue, null, null);
                VCCEnumValue.Add(value);
            }
            itemValue = VCCEnumValue?.FirstOrDefault(x => x.DisplayText.Equals(item.Value.ToString()));
            if (itemValue != null)
            {
                driver.Properties[item.Key] = itemValue.Value;
            }
            return itemValue;
        }

        /// <summary>
        /// A match already found among the property's own enum items wins. Only without one are the
        /// key-specific fallbacks tried: VCC unless its text is "NONE", and Flow. Any other key
        /// with no match is left at its default.
        /// </summary>
        private static IEnumValueItem SetEnumStringTypeValue(KeyValuePair<string, object> item, Driver driver, IEnumValueItem itemValue)
        {
            if (itemValue != null)
            {
                driver.Properties[item.Key] = itemValue.Value;
            }
            else if (item.Key == "VCC" && item.Value.ToString() != "NONE")
            {
                itemValue = SetDriverVCCProperty(item, driver);
            }
            else if (item.Key == "Flow")
            {
                itemValue = SetDriverFlowProperty(item, driver);
            }

            return itemValue;
        }

        /// <summary>
        /// Walks from Properties to the entry named "Protocol Configuration", then its Value list,
        /// then the entry named "IpAddress". Only a null or empty IpAddress value is replaced, and
        /// any missing step leaves the data unchanged.
        /// </summary>
        private static void SetIpAddressToDefault(IDictionary<string, object> equipmentData)
        {
            List<object> properties;
            if (equipmentData.TryGetValue("Properties", out properties))
            {
                IDictionary<string, object> protocolConfiguration = properties.FirstOrDefault(p =>
                             p is IDictionary<string, object> d && d.TryGetValue("Name", out string name)
                             && name == "Protocol Configuration") as IDictionary<string, object>;
                List<object> protocolConfigProperties;
                if (protocolConfiguration != null &&
                    protocolConfiguration.TryGetValue("Value", out protocolConfigProperties))
                {
                    IDictionary<string, object> ipAddress = protocolConfigProperties.FirstOrDefault(p =>
                                 p is IDictionary<string, object> d && d.TryGetValue("Name", out string name)
                                 && name == "IpAddress") as IDictionary<string, object>;
                    string ipAddressValue;
                    if (ipAddress != null && ipAddress.TryGetValue("Value", out ipAddressValue))
                    {
                        if (string.IsNullOrEmpty(ipAddressValue))
                        {
                            ipAddress["Value"] = "127.0.0.1";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the component-model TypeConverter for T, so for int and bool it accepts the same
        /// text as the standard converters. Every exception from the conversion is swallowed and
        /// reported as false, with result left at default(T).
        /// </summary>
        private static bool TryParse<T>(string s, out T result)
        {
            result = default(T);
            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                if (converter != null)
                {
                    result = (T)converter.ConvertFromString(s);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Without a catalog entry for the driver's InternalName, the driver keeps only the fields
        /// set from the table and receives no defaults, conditions or validation. Otherwise each
        /// collected name is matched by Name against the driver's properties after the defaults are
        /// set, and the property's Type picks the conversion.
        /// </summary>
        private void AddDriverProperties(Dictionary<string, object> propertyNameValuePairs, ref Driver driver)
        {
            IDictionary<string, object> driverInfo;
            if (_driverManager.DriverInfo.TryGetValue(driver.InternalName, out driverInfo))
            {
                {
                    driver.Properties.Defaults = GetDefaultPropertiesFromPropertyInfo(driverInfo);
                    driver.PropertyConditions = GetPropertyConditions(driverInfo);
                    InitializeValidationFunctions(driver, driverInfo);
                    foreach (var item in propertyNameValuePairs)
                    {
                        IProperty property = driver.Properties.FirstOrDefault(x => x.Name == item.Key);
                        switch (property?.Type)
                        {
                            case "Int":
                                // For example, "9600" stores 9600 and unparsable text stores 0.
                                driver.Properties[item.Key] = GetPropertyValue<int>(item.Value.ToString());
                                break;

                            case "Bool":
                                SetBoolTypeValue(property, item, driver);
                                break;

                            case "Enum":
                                SetEnumTypeValue(property, item, driver);
                                break;

                            default:
                                // Names with no matching property, and types such as String, store
                                // the text. A NULL database column reaches here as DBNull, whose
                                // ToString is an empty string.
                                driver.Properties[item.Key] = item.Value.ToString();
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns quietly at each missing step: no catalog entry, no Children list, or no node
        /// whose Type equals the driver's EquipmentInternalName. Names are matched against a
        /// flattened list that includes nested properties, and when a name occurs more than once
        /// only the first match receives the value.
        /// </summary>
        private void AddEquipmentProperties(Dictionary<string, object> propertyNameValuePairs, IDriver driver, ref Equipment equipment)
        {
            IDictionary<string, object> driverInfo;
            if (!_driverManager.DriverInfo.TryGetValue(driver.InternalName, out driverInfo))
            {
                return;
            }
            IList<IDictionary<string, object>> equipmentNodes = driverInfo["Children"] as IList<IDictionary<string, object>>;
            if (equipmentNodes == null)
            {
                return;
            }
            IDictionary<string, object> equipmentData = equipmentNodes.FirstOrDefault(
                x => (x["Type"] as string) == driver.EquipmentInternalName);
            if (equipmentData == null)
            {
                return;
            }
            equipment.InternalName = driver.EquipmentInternalName;
            equipment.Properties.Defaults = GetDefaultPropertiesFromPropertyInfo(equipmentData);
            equipment.PropertyConditions = GetPropertyConditions(equipmentData);
            List<IProperty> properties = new List<IProperty>();
            // properties is filled by CommonHelper.PropertiesDescendantsAndSelf from
            // equipment.Properties and is the only list searched below, so every assignment writes
            // into the property objects it contains.
            CommonHelper.PropertiesDescendantsAndSelf(equipment.Properties, properties);

            IProperty matchignProp = null;
            object frameValue = null;
            // Frames are decoded only after the loop. Their function codes depend on IecAddress,
            // whose row may come before or after the Frames row.
            bool? iecAddr = null;
            foreach (var item in propertyNameValuePairs)
            {
                IProperty property = properties.FirstOrDefault(x => x.Name == item.Key);
                if (property != null)
                {
                    if (property.Name == "Frames")
                    {
                        matchignProp = property;
                        frameValue = item.Value;
                    }
                    else if (property.Value is IValueContainer valueContainer)
                    {
                        switch (property.Type)
                        {
                            case "Int":
                            case "Enum":
                                SetIntAndEnumTypePropertyValues(property, item);
                                break;

                            case "Bool":
                                // For IecAddress, only the stored text "1" means true and anything
                                // else means false. Other Bool properties go through
                                // SetBoolTypeValueForEquipmentProperties.
                                if (property.Name.Equals("IecAddress", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (item.Value.ToString().Equals("1", StringComparison.OrdinalIgnoreCase))
                                    {
                                        valueContainer.Data = GetPropertyValue<bool>(true.ToString(CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        valueContainer.Data = GetPropertyValue<bool>(false.ToString(CultureInfo.InvariantCulture));
                                    }
                                }
                                else
                                {
                                    SetBoolTypeValueForEquipmentProperties(property, item);
                                }
                                // Captures the IecAddress value the first time it is set, reading
                                // it back from the property after the assignment. If IecAddress
                                // never appears, false is passed to GetFramesValue.
                                if (!iecAddr.HasValue && property.Name == "IecAddress")
                                {
                                    iecAddr = (property.Value as BoolValue)?.Value ?? false;
                                }
                                break;

                            default:
                                // String and any other types store the raw text of the value.
                                valueContainer.Data = item.Value.ToString();
                                break;
                        }
                    }
                }
            }
            // The default Frames value is replaced only when the property holds a list and
            // GetFramesValue produced a non-null result; empty or unparsable frame text keeps the
            // defaults.
            if (matchignProp?.Value is IListProperty frameProperty)
            {
                var frameValueVal = GetFramesValue(frameProperty, frameValue, iecAddr ?? false);
                if (frameValueVal != null)
                {
                    matchignProp.Value = frameValueVal;
                }
            }
        }

        /// <summary>
        /// Int frame fields keep a parsed number, or -1 when the text is null or not an integer:
        /// "12" gives 12 and "x" gives -1. String fields keep the text. Any other type keeps the
        /// value copied from the template by Clone.
        /// </summary>
        private IProperty CreateCloneOfFrameProperty(IProperty matchingProperty, string value)
        {
            IProperty clone = matchingProperty.Clone();
            if (matchingProperty.Type == "Int")
            {
                clone.Value = new IntValue(int.TryParse(value, out var intValue) ? intValue : -1);
            }
            else if (matchingProperty.Type == "String")
            {
                clone.Value = new StringValue(value);
            }
            return clone;
        }

        /// <summary>
        /// Clones the template property and sets the enum index from GetReadFunctionCodeValue; a
        /// template whose value is not an EnumValue is returned as cloned.
        /// </summary>
        private IProperty CreateCloneOfReadFunctionCodeProperty(IProperty matchingProperty, string value, bool iecMode)
        {
            IProperty clone = matchingProperty.Clone();
            if (clone.Value is EnumValue readFunctionCodeValue)
            {
                readFunctionCodeValue.Value = GetReadFunctionCodeValue(value, iecMode);
            }

            return clone;
        }

        /// <summary>
        /// readFunctionCode is the index already chosen for the same frame, and
        /// GetWriteFunctionCodeValue uses it to decide which write codes are valid.
        /// </summary>
        private IProperty CreateCloneOfWriteFunctionCodeProperty(IProperty matchingProperty, string value, bool iecMode, int readFunctionCode)
        {
            IProperty clone = matchingProperty.Clone();
            if (clone.Value is EnumValue writeFunctionCodeValue)
            {
                writeFunctionCodeValue.Value = GetWriteFunctionCodeValue(value, iecMode, readFunctionCode);
            }
            return clone;
        }

        /// <summary>
        /// Handles one table row. Identity and checksum names set equipment fields and return, with
        /// "SL_FileName" mapped to SL_ExternalFileName. Every other name is added to the pair
        /// dictionary, where a repeated name throws from Add. ID has the same string and integer
        /// requirement as in CreateDriver.
        /// </summary>
        private void GetCheckSum(IDataRecord record, Equipment equipment, Dictionary<string, object> equipmentPropertyNameValuePairs)
        {
            string key = record["Name"] as string;
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            switch (key)
            {
                case "InternalName":
                    equipment.InternalName = record["Value"] as string;
                    return;

                case "ID":
                    equipment.ID = int.Parse(record["Value"] as string, CultureInfo.InvariantCulture);
                    return;

                case "Name":
                    equipment.Name = record["Value"] as string;
                    return;

                case "SL_CID":
                    equipment.ChecksumValues.SL_Cid = record["Value"] as string;
                    return;

                case "SL_MID":
                    equipment.ChecksumValues.SL_Mid = record["Value"] as string;
                    return;

                case "SL_FileName":
                    equipment.ChecksumValues.SL_ExternalFileName = record["Value"] as string;
                    return;

                case "SL_AID":
                    equipment.ChecksumValues.SL_Aid = record["Value"] as string;
                    return;

                case "SL_LID":
                    equipment.ChecksumValues.SL_Lid = record["Value"] as string;
                    return;

                case "SL_DID":
                    equipment.ChecksumValues.SL_Did = record["Value"] as string;
                    return;

                case "SL_USESCOMPLEXTYPE":
                    equipment.ChecksumValues.SL_UsesComplexType = record["Value"] as string;
                    return;

                default:
                    equipmentPropertyNameValuePairs.Add(key, record["Value"]);
                    break;
            }
        }

        private IList<IProperty> GetDefaultPropertiesFromPropertyInfo(IDictionary<string, object> propertyInfoNode)
        {
            return _devicePropertyFactory.GetPropertiesFromData(propertyInfoNode);
        }

        /// <summary>
        /// Returns null when the list has no contents or no items, when the value text is empty, or
        /// when the JSON does not deserialize. The first content entry serves as the template
        /// frame. Each JSON object becomes a new collection of clones of the template children
        /// whose names match its keys, and keys without a template child are dropped.
        /// </summary>
        private IPropertyValue GetFramesValue(IListProperty listValue, object propertyValue, bool iecMode)
        {
            string value = propertyValue?.ToString();
            if ((listValue.Contents == null) || (listValue.Count == 0) || (string.IsNullOrEmpty(value)))
            {
                return null;
            }

            IPropertyCollectionValue framesCollection = listValue.Contents.First();
            if (framesCollection == null)
            {
                return null;
            }

            // A trace: [{"ReadFunctionCode":"03","WriteFunctionCode":"10"}] gives read 3 and write
            // 1 in normal mode. In IEC mode "03" gives read 1, which the write mapping treats as
            // 3, so write is again 1.
            List<Dictionary<string, object>> frames = JsonHelper.ToJson<List<Dictionary<string, object>>>(value);
            if (frames == null)
            {
                return null;
            }

            var framesCollectionTempList = new List<IPropertyCollectionValue>();
            foreach (var valueKeyPair in frames)
            {
                var framesTempList = new List<IProperty>(frames.Count);
                IProperty writeFunctionCodeFrameProperty = null;
                string writeFunctionCodeValue = null;
                // Stays -1 when the frame has no ReadFunctionCode key, which makes any write code
                // map to -1. If the cloned read property is not an EnumValue, the value becomes 0.
                var readFunctionCodeValue = -1;
                foreach (var keyValue in valueKeyPair)
                {
                    var matchingFrameProperty = framesCollection.Children?.FirstOrDefault(v => v.Name == keyValue.Key);
                    if (matchingFrameProperty == null)
                    {
                        continue;
                    }
                    if (keyValue.Key == "ReadFunctionCode")
                    {
                        var newFrame = CreateCloneOfReadFunctionCodeProperty(matchingFrameProperty, keyValue.Value?.ToString(), iecMode);
                        framesTempList.Add(newFrame);
                        readFunctionCodeValue = (newFrame.Value as EnumValue)?.Value ?? 0;
                    }
                    else if (keyValue.Key == "WriteFunctionCode")
                    {
                        writeFunctionCodeValue = keyValue.Value?.ToString();
                        writeFunctionCodeFrameProperty = matchingFrameProperty;
                    }
                    else
                    {
                        framesTempList.Add(CreateCloneOfFrameProperty(matchingFrameProperty, keyValue.Value?.ToString()));
                    }
                }
                // Added after all keys of the frame are seen, so the write code can be mapped
                // against the already-resolved read code whatever the key order in the JSON. If
                // the frame had no WriteFunctionCode key, no write code property is added.
                if (writeFunctionCodeFrameProperty != null)
                {
                    framesTempList.Add(CreateCloneOfWriteFunctionCodeProperty(writeFunctionCodeFrameProperty, writeFunctionCodeValue, iecMode, readFunctionCodeValue));
                }
                framesCollectionTempList.Add(new PropertyCollectionCore(framesTempList, false));
            }
            // Holds one collection per JSON object, in array order; the template frame itself is
            // not included.
            return new ListValue(framesCollectionTempList);
        }

        /// <summary>
        /// A null node or a Conditions value that is not IDictionary&lt;string, string&gt; yields a
        /// new empty dictionary. The Conditions key must exist when the node is non-null, because
        /// the indexer is used.
        /// </summary>
        private IDictionary<string, string> GetPropertyConditions(IDictionary<string, object> driverData)
        {
            return (driverData?["Conditions"] as IDictionary<string, string>) ?? new Dictionary<string, string>();
        }
        /// <summary>
        /// Maps "01" to 0, "02" to 1 and "04" to 2. "03" maps to 3, or to 1 in IEC mode. Any other
        /// text, including null, maps to -1.
        /// </summary>
        private int GetReadFunctionCodeValue(string text, bool iecMode)
        {
            switch (text)
            {
                case "01":
                    return 0;

                case "02":
                    return 1;

                case "04":
                    return 2;

                case "03":
                    if (!iecMode)
                    {
                        return 3;
                    }
                    else
                    {
                        return 1;
                    }

                default:
                    return -1;
            }
        }

        /// <summary>
        /// In IEC mode a read index of 1 is treated as 3 first. With read index 0, "05" maps to 0
        /// and "0F" to 1. With read index 3, "06" maps to 0 and "10" to 1. Every other combination,
        /// including read -1, maps to -1.
        /// </summary>
        private int GetWriteFunctionCodeValue(string text, bool iecMode, int readFunctionCode)
        {
            if (iecMode && readFunctionCode == 1)
                readFunctionCode = 3;
            if (readFunctionCode == 0)
            {
                if (text == "05")
                {
                    return 0;
                }
                if (text == "0F")
                {
                    return 1;
                }
            }
            else if (readFunctionCode == 3)
            {
                if (text == "06")
                {
                    return 0;
                }
                if (text == "10")
                {
                    return 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// The catalog's Properties entry may be missing, in which case null descriptors are passed
        /// on and only the name-based Validate functions are registered. The PortName and
        /// InternalName validators are published together, keyed by the driver's runtime type name,
        /// and only when a PortName function exists and the driver is non-null.
        /// </summary>
        private void InitializeValidationFunctions(Driver driver, IDictionary<string, object> driverInfo)
        {
            IEnumerable<object> properties;
            driverInfo.TryGetValue("Properties", out properties);
            SetValidationFunctions(driver, driver?.Properties, properties);

            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> func = DeviceValidator.GetValidationFunction("PortName");
            if (func != null && driver != null)
            {
                _eventPublisher.Publish(new CustomValidationAddedEvent(driver.GetType().Name, "PortName", func, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
                var internalNameValidation = DeviceValidator.GetValidationFunction("InternalName");
                _eventPublisher.Publish(new CustomValidationAddedEvent(driver.GetType().Name, "InternalName", internalNameValidation, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
            }
        }

        /// <summary>
        /// With BaseType "Integer", the text is read as an integer where non-zero means true, so
        /// "2" gives true and "0" gives false; non-numeric text throws FormatException from
        /// Convert.ToInt32. Otherwise text such as "True" or "false" is parsed directly, and
        /// anything unparsable stores false.
        /// </summary>
        private void SetBoolTypeValue(IProperty property, KeyValuePair<string, object> item, Driver driver)
        {
            var baseType = property.GetValueOrDefault("BaseType");
            {
                if (baseType != null && baseType.ToString().Equals("Integer", StringComparison.CurrentCultureIgnoreCase))
                {
                    var booleanValue = Convert.ToBoolean(Convert.ToInt32(item.Value.ToString(), CultureInfo.InvariantCulture));
                    driver.Properties[item.Key] = GetPropertyValue<bool>(booleanValue.ToString());
                }
                else
                {
                    driver.Properties[item.Key] = GetPropertyValue<bool>(item.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Same conversion rules as SetBoolTypeValue, but the result goes into the property's own
        /// value container. A property whose value is not a container is left untouched.
        /// </summary>
        private void SetBoolTypeValueForEquipmentProperties(IProperty property, KeyValuePair<string, object> item)
        {
            var baseType = property.GetValueOrDefault("BaseType");
            if (property.Value is IValueContainer valueContainer)
            {
                if (baseType != null && baseType.ToString().Equals("Integer", StringComparison.CurrentCultureIgnoreCase))
                {
                    var booleanValue = Convert.ToBoolean(Convert.ToInt32(item.Value.ToString(), CultureInfo.InvariantCulture));
                    valueContainer.Data = GetPropertyValue<bool>(booleanValue.ToString());
                }
                else
                {
                    valueContainer.Data = GetPropertyValue<bool>(item.Value.ToString());
                }
            }
        }

        /// <summary>
        /// With BaseType "String", the stored text is matched against each enum item's
        /// DefaultDisplayText and resolved by SetEnumStringTypeValue. Otherwise the text is taken
        /// as the numeric index, with unparsable text giving 0.
        /// </summary>
        private void SetEnumTypeValue(IProperty property, KeyValuePair<string, object> item, Driver driver)
        {
            var baseType = property.GetValueOrDefault("BaseType");
            if (baseType != null && baseType.ToString().Equals("String", StringComparison.CurrentCultureIgnoreCase))
            {
                var value = ((property.Value as EnumValue)?.EnumItems)?.FirstOrDefault(
                        x => x.DefaultDisplayText.Equals(item.Value.ToString()));
                SetEnumStringTypeValue(item, driver, value);
            }
            else
            {
                driver.Properties[item.Key] = GetPropertyValue<int>(item.Value.ToString());
            }
        }

        /// <summary>
        /// Seeds defaults and conditions from the catalog equipment node, then registers validation
        /// using that node's Properties descriptors, which may be absent.
        /// </summary>
        private void SetEquipmentProperties(IEquipment equipment, IDictionary<string, object> equipmentData)
        {
            equipment.Properties.Defaults = GetDefaultPropertiesFromPropertyInfo(equipmentData);
            equipment.PropertyConditions = GetPropertyConditions(equipmentData);
            IEnumerable<object> properties;
            equipmentData.TryGetValue("Properties", out properties);
            SetValidationFunctions(equipment, equipment.Properties, properties);
        }

        /// <summary>
        /// StringMode and StringEncode are stored as text. The item matching the current Data,
        /// which must be a boxed int, decides the matching rule: if it has no LocalizationKey or no
        /// item matches, the text is compared with DisplayText, and otherwise with LocalizationKey.
        /// No match leaves Data unchanged. Other Int and Enum properties take the parsed integer,
        /// or 0 on failure.
        /// </summary>
        private void SetIntAndEnumTypePropertyValues(IProperty property, KeyValuePair<string, object> item)
        {
            if (property.Value is IValueContainer valueContainer)
            {
                if (property.Name.Equals("StringMode", StringComparison.OrdinalIgnoreCase)
                    || property.Name.Equals("StringEncode", StringComparison.OrdinalIgnoreCase))
                {
                    var enumItems = (property.Value as EnumValue)?.EnumItems;
                    IEnumValueItem value;
                    if (enumItems?.FirstOrDefault(prop =>
                        prop.Value == (int)((IValueContainer)property.Value).Data)?.LocalizationKey == null)
                    {
                        value = enumItems?.FirstOrDefault(x => x.DisplayText.Equals(item.Value.ToString()));
                    }
                    else
                    {
                        value = enumItems.FirstOrDefault(x => x.LocalizationKey.Equals(item.Value.ToString()));
                    }

                    if (value != null)
                    {
                        valueContainer.Data = value.Value;
                    }
                }
                else
                {
                    valueContainer.Data = GetPropertyValue<int>(item.Value.ToString());
                }
            }
        }

        /// <summary>
        /// The work runs on a thread-pool task that is neither awaited nor stored, so the factory
        /// methods return before the validation events are published. An exception inside the task,
        /// such as a bad number in a rule, never reaches the caller.
        /// </summary>
        private void SetValidationFunctions(IPropertyObject propertyObject, IEnumerable<IProperty> propertyCollection, IEnumerable<object> properties)
        {
            Task.Run(() =>
            {
                foreach (var property in propertyCollection)
                {
                    // Descriptors are matched by comparing their Name entry with property.Name;
                    // only Dictionary<string, object> entries are considered, and the first match
                    // is used.
                    var propertyDetail = properties?.FirstOrDefault((object propDic) =>
                    {
                        object propertyName = null;
                        if (propDic is Dictionary<string, object> dict
                                    && dict.TryGetValue("Name", out propertyName)
                                    && Convert.ToString(propertyName, CultureInfo.InvariantCulture) == property.Name)
                        {
                            return true;
                        }
                        return false;
                    }) as Dictionary<string, object>;
                    {
                        if (propertyDetail != null && propertyDetail.TryGetValue("RuleType", out var ruleType))
                        {
                            propertyDetail.TryGetValue("Rule", out var rule);
                            if (Convert.ToString(ruleType, CultureInfo.InvariantCulture) == "Choice")
                            {
                                char[] delimiters = { '|' };

                                // A Choice rule such as "1|2|4" yields the values 1, 2 and 4. The
                                // sequence is lazy, so the numbers are parsed only when the
                                // validator enumerates it. The published data carries the property
                                // object.
                                var choices = Convert.ToString(rule, CultureInfo.InvariantCulture)
                                              ?.Split(delimiters, StringSplitOptions.RemoveEmptyEntries)
                                              .Select(choice => int.Parse(choice, CultureInfo.InvariantCulture));
                                var props = new Dictionary<string, object>();
                                props.Add("Choices", choices);
                                props.Add("Property", property);
                                _eventPublisher.Publish(new DeviceValidationAddedEvent(propertyObject, property, DeviceValidator.GetChoiceValidator(), new ReadOnlyDictionary<string, object>(props)));
                            }
                            else if (Convert.ToString(ruleType, CultureInfo.InvariantCulture) == "Range")
                            {
                                char[] delimiters = { '.' };

                                // A Range rule such as "0..100" splits on dots with empty parts
                                // removed, giving Min 0 and Max 100. ToList parses the numbers at
                                // once. With fewer than two numbers nothing is published, and only
                                // the property name is carried.
                                var range = Convert.ToString(rule, CultureInfo.InvariantCulture)
                                              ?.Split(delimiters, StringSplitOptions.RemoveEmptyEntries)
                                              .Select(choice => int.Parse(choice, CultureInfo.InvariantCulture))
                                              .ToList();
                                var props = new Dictionary<string, object>();
                                if (range != null && range.Count > 1)
                                {
                                    props.Add("Min", range.ElementAt(0));
                                    props.Add("Max", range.ElementAt(1));
                                    props.Add("Property", property.Name);
                                    _eventPublisher.Publish(new DeviceValidationAddedEvent(propertyObject, property, DeviceValidator.GetRangeValidator(), new ReadOnlyDictionary<string, object>(props)));
                                }
                            }

                            // Nested properties are matched against the descriptor's own Value
                            // list. The recursive call starts a further task of its own.
                            if (property.Children != null && property.Children.Any())
                            {
                                propertyDetail.TryGetValue("Value", out var value);
                                if (value is IEnumerable<object> prop)
                                {
                                    this.SetValidationFunctions(propertyObject, property.Children, prop);
                                }
                            }
                        }

                        // Looked up for every property whether or not a descriptor matched, by
                        // prefixing its name, so "IpAddress" asks for "ValidateIpAddress"; nothing
                        // is published when no such function exists.
                        var func = DeviceValidator.GetValidationFunction($"Validate{property.Name}");
                        if (func != null)
                        {
                            _eventPublisher.Publish(new DeviceValidationAddedEvent(propertyObject, property, func, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns true only when the driver is in the catalog and its Children value is a list of
        /// dictionaries. On a catalog miss both outputs are null and a trace line is written. When
        /// the driver is found but Children has another type, driverInfo is set, equipmentNode is
        /// null and false is returned. The equipment name is not consulted, so callers search the
        /// returned list themselves.
        /// </summary>
        private bool TryGetDriverAndEquipmentNode(string driverInternalName, string equipmentInternalName,
            out IDictionary<string, object> driverInfo, out IList<IDictionary<string, object>> equipmentNode)
        {
            var status = false;
            driverInfo = null;
            equipmentNode = null;
            if (_driverManager.DriverInfo.TryGetValue(driverInternalName, out driverInfo))
            {
                equipmentNode = driverInfo["Children"] as IList<IDictionary<string, object>>;
                status = (equipmentNode != null);
            }
            else
            {
                Trace.WriteLine("DriverService: cannot find Driver : " + driverInternalName);
            }
            return status;
        }
    }
}
