namespace Bellero.Infrastructure.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.SharedInterfaces.Helper;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    /// <summary>
    /// Common Methods required for metadata xml help
    /// </summary>
    [CoverageExclude]
    public static class XmlHelper
    {
        private const string CanOpen = "CanOpen";
        private const string CmdExpression = "EXPRESSION:";
        private const string CmdList = "LIST:";
        private const string COMPort = "COMPort";
        private const string EnableStringEncodingPath = "Property[@ID=\"EnableStringEncoding\"]";
        private const string Ethernet = "Ethernet";
        private const string PLCInfoFileName = "PLCs.xml";
        private const string Profibus = "Profibus";
        private const string SupportsCopla = "SupportsCopla";
        private const string USBPort = "USBPort";

        /// <summary>
        /// The extension of xml file
        /// </summary>
        private const string XmlFileExtension = ".xml";
        private static string cachedPlcXmlpath = string.Empty;
        private static Dictionary<string, List<DriverSeriesInformation>> _driverSeriesInformationList;

        private static Dictionary<string, PLCDeviceInformation> _plcInfoList;

        // Variable to store the parentXpathvalue in case of equipment properties
        private static string ParentXpathValue = string.Empty;

        private static string plcInfoFileNameBase = string.Empty;

        /// <summary>
        /// variable to store the xml node values throughout .
        /// </summary>
        private static string xmlDirectoryPath = string.Empty;

        private static IDictionary<string, object> EmptyDictionary => new Dictionary<string, object>();

        /// <summary>
        /// Method to Add childs Recursively
        /// </summary>
        /// <param name="childPropType">The childs type</param>
        /// <param name="defaultValue">the default value for the child</param>
        /// <param name="childPropName">the name of child</param>
        /// <param name="choiceList">The combobox Values</param>
        /// <param name="rule">the rule string</param>
        /// <param name="ruleType">The rule type</param>
        /// <param name="hidden">the visibility of child</param>
        /// <param name="readOnly">The field is readonly</param>
        /// <param name="orderNo">The order</param>
        /// <param name="typeDefinition">the type definition of group property</param>
        /// <param name="conProperty">The condition property element for getting the spread sheet items</param>
        public static void AddGroupChildProperties(string childPropType, string defaultValue, string childPropName, List<EnumValueItem> choiceList, string rule, string ruleType, bool hidden, bool readOnly, string orderNo, TypeDefinition typeDefinition, XElement conProperty = null)
        {
            // Choice children share the choice list and the default as fallback in one value bag,
            // for example {EnumValuesList: [...], FallbackValue: "1"}.
            Dictionary<string, object> enumValueList = new Dictionary<string, object>();
            enumValueList.Add("EnumValuesList", choiceList);
            enumValueList.Add("FallbackValue", defaultValue);
            switch (childPropType)
            {
                case "Boolean":
                case "Check":
                    bool booleanValue = GetBoolValue(defaultValue);
                    // Children are added to the shared static group collection, and a name that is
                    // already present (compared case-insensitively) is skipped, so the first
                    // definition wins.
                    if (CheckIsItemPresent(childPropName))
                    {
                        break;
                    }

                    XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>
                    {
                        { "Name", childPropName },
                        { "Type", XmlPropertyTypes.Bool },
                        { "Value", booleanValue },
                        { "Rule", rule },
                        { "RuleType", ruleType },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Order", orderNo }
                    });
                    break;
                case "Integer":
                case "UpDown":
                    // A default that does not parse as an integer becomes 0.
                    if (!int.TryParse(defaultValue, out int integerValue))
                    {
                        integerValue = 0;
                    }
                    if (CheckIsItemPresent(childPropName))
                    {
                        break;
                    }

                    XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>
                    {
                        { "Name", childPropName },
                        { "Type", XmlPropertyTypes.Int },
                        { "Value", integerValue },
                        { "Rule", rule },
                        { "RuleType", ruleType },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Order", orderNo }
                    });
                    break;
                case "Choice":
                    if (CheckIsItemPresent(childPropName))
                    {
                        break;
                    }

                    XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>
                    {
                        { "Name", childPropName },
                        { "Type", XmlPropertyTypes.Enum },
                        { "Value", enumValueList },
                        { "Rule", rule },
                        { "RuleType", ruleType },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Order", orderNo }
                    });
                    break;
                case "Spreadsheet":
                    // Without the XML element no default rows can be read, so a spreadsheet child
                    // is added only when conProperty is given.
                    if (conProperty != null)
                    {
                        var spreadSheetDefaultValues = ReadDefaultValues(conProperty);
                        var spreadSheetFields = GetSpreadsheetData(typeDefinition, spreadSheetDefaultValues);

                        XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>
                        {
                            { "Name", childPropName },
                            { "Type", XmlPropertyTypes.List },
                            { "Value", spreadSheetFields },
                            { "Rule", rule },
                            { "RuleType", ruleType },
                            { "ReadOnly", readOnly },
                            { "Hidden", hidden },
                            { "Order", orderNo }
                        });
                    }

                    break;
                default:
                    if (!CheckIsItemPresent(childPropName))
                    {
                        XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>
                        {
                            { "Name", childPropName },
                            { "Type", XmlPropertyTypes.String },
                            { "Value", defaultValue },
                            { "Rule", rule },
                            { "RuleType", ruleType },
                            { "ReadOnly", readOnly },
                            { "Hidden", hidden },
                            { "Order", orderNo }
                        });
                    }

                    break;
            }
        }

        /// <summary>
        /// The Method to Add the Properties
        /// </summary>
        /// <param name="propType">The property type</param>
        /// <param name="propName">the Name of the property</param>
        /// <param name="defaultValue">The default value</param>
        /// <param name="name">the name of the property</param>
        /// <param name="rule">the rule</param>
        /// <param name="ruleType">the rule type</param>
        /// <param name="props">the properties</param>
        /// <param name="childItems">the child items</param>
        /// <param name="choiceList">the combobox list</param>
        /// <param name="hidden">property visibility</param>
        /// <param name="readOnly">the property is read only</param>
        public static void AddProperties(ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> props, List<object> childItems, List<EnumValueItem> choiceList, bool hidden, bool readOnly)
        {
            Dictionary<string, object> enumValueList = new Dictionary<string, object>();
            enumValueList.Add("EnumValuesList", choiceList);
            enumValueList.Add("FallbackValue", defaultValue);

            switch (propType)
            {
                case "Boolean":
                case "Check":
                    bool booleanValue = GetBoolValue(defaultValue);
                    // Duplicate names in props (compared case-insensitively) are skipped, so a
                    // conditional property whose base entry is still present is not added.
                    if (CheckIsItemPresent(propName, props))
                    {
                        break;
                    }

                    props.Add(new Dictionary<string, object>
                    {
                        { "Name", propName },
                        { "Type", XmlPropertyTypes.Bool },
                        { "Value", booleanValue },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Rule", rule },
                        { "RuleType", ruleType },
                        { "Order", string.Empty }
                    });
                    break;
                case "Integer":
                case "UpDown":
                    if (!int.TryParse(defaultValue, out int integerValue))
                    {
                        integerValue = 0;
                    }
                    if (CheckIsItemPresent(propName, props))
                    {
                        break;
                    }

                    props.Add(new Dictionary<string, object>
                    {
                        { "Name", propName },
                        { "Type", XmlPropertyTypes.Int },
                        { "Value", integerValue },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Rule", rule },
                        { "RuleType", ruleType },
                        { "Order", string.Empty }
                    });
                    break;
                case "Choice":
                    if (CheckIsItemPresent(propName, props))
                    {
                        break;
                    }

                    props.Add(new Dictionary<string, object>
                    {
                        { "Name", propName },
                        { "Type", XmlPropertyTypes.Enum },
                        { "Value", enumValueList },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Rule", rule },
                        { "RuleType", ruleType },
                        { "Order", string.Empty }
                    });
                    break;
                case "Struct":
                    if (CheckIsItemPresent(propName, props))
                    {
                        break;
                    }

                    // A Struct's value is the child list itself, and a Struct never carries a
                    // rule.
                    props.Add(new Dictionary<string, object>
                    {
                        { "Name", propName },
                        { "Type", XmlPropertyTypes.Struct },
                        { "Value", childItems },
                        { "ReadOnly", readOnly },
                        { "Hidden", hidden },
                        { "Rule", string.Empty },
                        { "RuleType", string.Empty },
                        { "Order", string.Empty }
                    });
                    break;
                default:
                    if (!CheckIsItemPresent(propName, props))
                    {
                        props.Add(new Dictionary<string, object>
                        {
                            { "Name", propName },
                            { "Type", XmlPropertyTypes.String },
                            { "Value", defaultValue },
                            { "ReadOnly", readOnly },
                            { "Hidden", hidden },
                            { "Rule", rule },
                            { "RuleType", ruleType },
                            { "Order", string.Empty }
                        });
                    }

                    break;
            }
        }

        /// <summary>
        /// Builds list containing DriverNAme and Version from xml
        /// </summary>
        /// <param name="filePath">String containing the path for the Driverlist.xml file</param>
        /// <returns>Dictionary of String and Tuple</returns>
        public static IDictionary<string, Tuple<string, string>> BuildDriverList(string filePath)
        {
            // Any read or format error returns an empty map, so callers cannot tell a broken file
            // from a missing one.
            try
            {
                if (!File.Exists(filePath))
                {
                    return new Dictionary<string, Tuple<string, string>>();
                }

                XDocument xDoc = XDocument.Load(filePath);
                Dictionary<string, Tuple<string, string>> returnList = new Dictionary<string, Tuple<string, string>>();

                foreach (XElement dn in xDoc.Descendants("Driver"))
                {
                    XElement[] propertyInfoElements = dn.Element("PropertyInfo").Elements("Property").ToArray();
                    // Each Driver must have InternalName and ModuleName properties and a TimeStamp
                    // entry. First throws otherwise, and the whole list becomes empty.
                    string driverName = propertyInfoElements.First(x => x.Attribute("Name").Value == "InternalName").Element("Default").Value;
                    string moduleName = propertyInfoElements.First(x => x.Attribute("Name").Value == "ModuleName").Element("Default").Value;

                    string version = dn.Element("Information").Elements("Property").First(x => x.Attribute("ID").Value == "TimeStamp").Value;
                    // A duplicate InternalName throws in Add and also empties the result.
                    returnList.Add(driverName, Tuple.Create(moduleName, version));
                }

                return returnList;
            }
            catch
            {
                return new Dictionary<string, Tuple<string, string>>();
            }
        }

        /// <summary>
        /// Method to Create driver Dictionary
        /// </summary>
        /// <param name="filePath">the path of driver xml</param>
        /// <returns>the driver Dictionary</returns>
        public static IDictionary<string, IDictionary<string, object>> CreateDriverDictionary(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return new Dictionary<string, IDictionary<string, object>>();
                }

                XDocument xDoc = XDocument.Load(filePath);
                XElement xmlElement = xDoc.Element("IODriverList");

                Dictionary<string, IDictionary<string, object>> ioDriversInformation = new Dictionary<string, IDictionary<string, object>>();

                foreach (XElement manufacturer in xmlElement.Elements("Manufacturer"))
                {
                    string maunfacturerName = manufacturer.Element("ManufacturerName").Value;

                    foreach (XElement driver in manufacturer.Elements("Driver"))
                    {
                        Dictionary<string, object> driverInformation = new Dictionary<string, object>();

                        XElement[] propertyInfoElements = driver.Element("PropertyInfo").Elements("Property").ToArray();
                        XElement[] informationElements = driver.Element("Information").Elements("Property").ToArray();

                        driverInformation["Type"] = propertyInfoElements.First(x => x.Attribute("Name").Value == "InternalName").Element("Default").Value;

                        string moduleName = propertyInfoElements.First(x => x.Attribute("Name").Value == "ModuleName").Element("Default").Value;
                        driverInformation["ModuleName"] = moduleName;
                        driverInformation["DisplayName"] = informationElements.First(x => x.Attribute("ID").Value == "DisplayName").Value;
                        driverInformation["DriverType"] = informationElements.First(x => x.Attribute("ID").Value == "DriverType").Value;
                        // MaxAllowedDriver and MaxAllowedEquipment must be integers, and a driver
                        // lacking either one aborts the whole file.
                        driverInformation["MaxAllowedDriver"] = informationElements.First(x => x.Attribute("ID").Value == "MaxAllowedDriver").ValueAsInt();
                        driverInformation["MaxAllowedEquipment"] = informationElements.First(x => x.Attribute("ID").Value == "MaxAllowedEquipment").ValueAsInt();

                        driverInformation["ManufacturerName"] = maunfacturerName;

                        TypeDefinitions typeDefinitions = null;

                        var typeDefinitionsInfo = driver.Element("TypeDefinitions");

                        if (typeDefinitionsInfo != null)
                        {
                            typeDefinitions = ReadTypeDefinitions(typeDefinitionsInfo);
                            driverInformation.Add("TypeDefinitions", typeDefinitions);
                        }

                        // Driver properties are built before equipments. Both use static state
                        // (xmlDirectoryPath, group info, parent path), so these steps must not run
                        // concurrently.
                        driverInformation.Add(XmlPropertyInfo.Properties, GetSpecificProperties(driver, moduleName, typeDefinitions));
                        driverInformation.Add(XmlPropertyInfo.Children, GetEquipments(driver, moduleName, typeDefinitions));
                        driverInformation.Add(XmlPropertyInfo.Conditions, GetConditionParticipantPath(driver));

                        ioDriversInformation.Add(driverInformation["Type"] as string, driverInformation);
                    }
                }

                return ioDriversInformation;
            }
            catch (Exception e)
            {
                // Any failure is only written to the debug output, and an empty dictionary is
                // returned for the whole file.
                var message = e.Message;
                Debug.WriteLine(message);
                return new Dictionary<string, IDictionary<string, object>>();
            }
        }

        /// <summary>
        /// the method to create file
        /// </summary>
        /// <param name="directories">the directories</param>
        /// <param name="filePath">file Path</param>
        /// <param name="correctVersion">correct version</param>
        /// <param name="driverExists">the driver exists funcion</param>
        /// <param name="getDriverConfig">the get driver config function</param>
        /// <returns>the XML helper result</returns>
        public static XmlHelperResult CreateFile(IEnumerable<DirectoryInfo> directories, string filePath, string correctVersion, Func<string, string> driverExists, Func<string, string> getDriverConfig)
        {
            if (directories == null)
            {
                return new XmlHelperResult(false, new List<string> { "dirs is null" });
            }

            Dictionary<string, List<XElement>> dic = new Dictionary<string, List<XElement>>();

            try
            {
                foreach (DirectoryInfo dir in directories)
                {
                    // driverExists returns the driver's timestamp. An empty timestamp means the
                    // directory is skipped.
                    string time = driverExists.Invoke(dir.Name);
                    if (string.IsNullOrEmpty(time))
                    {
                        continue;
                    }

                    string config = getDriverConfig.Invoke(dir.Name);
                    if (string.IsNullOrEmpty(config))
                    {
                        continue;
                    }

                    XDocument xdoc = XDocument.Parse(config);
                    // Configurations whose root is not Driver are skipped without any error.
                    if (xdoc.Root.Name != "Driver")
                    {
                        continue;
                    }

                    XElement information = xdoc.Root.XPathSelectElement("/Driver/Information");
                    foreach (XElement prop in information.XPathSelectElements("Property"))
                    {
                        if (prop.Attribute("ID").Value != "Manufacturer")
                        {
                            continue;
                        }

                        // Drivers are grouped by the text of their Manufacturer property, in order
                        // of first appearance.
                        if (!dic.TryGetValue(prop.Value, out List<XElement> manufacturerDrivers))
                        {
                            manufacturerDrivers = new List<XElement>();
                            dic.Add(prop.Value, manufacturerDrivers);
                        }

                        xdoc.Root.Name = "Driver";
                        manufacturerDrivers.Add(xdoc.Root);
                        // The Manufacturer property is removed because it moves up to become the
                        // ManufacturerName of the group element.
                        prop.Remove();
                        break;
                    }

                    // The TimeStamp written here is what BuildDriverList later reads as the
                    // version. It is added even when no Manufacturer was found, though such a
                    // driver is then not written.
                    information.Add(new XElement("Property", time, new XAttribute("ID", "TimeStamp")));
                }

                XElement elem = new XElement("IODriverList");
                // The Version attribute is what IsValidVersion compares, ordinally, against the
                // expected version.
                elem.Add(new XAttribute("Version", correctVersion));
                foreach (KeyValuePair<string, List<XElement>> pair in dic)
                {
                    XElement manu = new XElement("Manufacturer", new XElement("ManufacturerName", pair.Key));
                    foreach (XElement e in pair.Value)
                    {
                        manu.Add(e);
                    }

                    elem.Add(manu);
                }

                elem.Save(filePath);

                return new XmlHelperResult(true);
            }
            catch (Exception e)
            {
                return new XmlHelperResult(false, new List<string> { e.Message });
            }
        }

        /// <summary>
        /// Method to Get the block Information
        /// </summary>
        /// <param name="node">Xml Node</param>
        /// <param name="triggerObject">The Driver Local Information</param>
        public static void GetBlockInfo(XElement node, Dictionary<string, object> triggerObject)
        {
            // The node is re-parsed from its text, so the method reads a detached copy and leaves
            // the source tree untouched.
            XElement nodes = XDocument.Parse(node.ToString()).Element(node.Name);
            Dictionary<string, object> dictionaryObject = new Dictionary<string, object>();
            // Add throws if triggerObject already holds this node name.
            triggerObject.Add(node.Name.ToString(), dictionaryObject);

            if (nodes != null)
            {
                foreach (XElement items in nodes.Elements())
                {
                    // Only children with IsAvailable exactly "true" are recorded, mapped to their
                    // IsLocal text, or to null when IsLocal is absent. A duplicate child name
                    // throws.
                    if (items.Attribute("IsAvailable")?.Value == "true")
                    {
                        dictionaryObject.Add(items.Name.ToString(), items.Attribute("IsLocal")?.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the block information from the drivers
        /// </summary>
        /// <param name="node">node information</param>
        /// <param name="triggerObject">The Driver Local Information</param>
        /// <param name="nodeKey">the node name</param>
        public static void GetBlockInfo(XNode node, Dictionary<string, object> triggerObject, string nodeKey)
        {
            XElement nodes = XDocument.Parse(node.ToString()).Element(nodeKey);
            Dictionary<string, object> dictionaryObject = new Dictionary<string, object>();
            triggerObject.Add(nodeKey, dictionaryObject);

            if (nodes != null)
            {
                foreach (XNode item in nodes.Nodes())
                {
                    if (item is XElement items)
                    {
                        if (items.Attribute("IsAvailable")?.Value == "true")
                        {
                            dictionaryObject.Add(items.Name.ToString(), items.Attribute("IsLocal")?.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GEtes the Condition Affected proerties for equipments
        /// </summary>
        /// <param name="conditionDeterminerName">condition determining property node</param>
        /// <param name="conditionDeterminerData">condition data</param>
        /// <param name="xmlDirectory">xml Directory</param>
        /// <param name="driverInternalName">driver Internal Name</param>
        /// <param name="equipmentInternalName">equipmentinternal name</param>
        /// <param name="propertyDataGetter">property data getter</param>
        /// <param name="xpathValue">xpath Value</param>
        /// <returns>the collections of IDictionary</returns>
        public static IList<IDictionary<string, object>> GetConditionAffectedProperties(string conditionDeterminerName, object conditionDeterminerData, string xmlDirectory, string driverInternalName, string equipmentInternalName, Func<string, object> propertyDataGetter, string xpathValue = null)
        {
            // The driver file is always "<xmlDirectory>\Driver.xml". Equipment properties are
            // found inside it by matching the equipment's InternalName default value.
            XDocument driverXDoc = XDocument.Load($@"{xmlDirectory}\Driver.xml");
            XElement element = driverXDoc?.Root;
            if (equipmentInternalName != null)
            {
                element = element.XPathSelectElement($"{XmlConditionNames.Equipment}[PropertyInfo/Property[@Name=\"{XmlConditionNames.InternalName}\"]/Default=\"{equipmentInternalName}\"]");
            }

            XElement uiLayout = element.Element(XmlConditionNames.UILayout);
            XElement information = element.Element(XmlConditionNames.Information);

            TypeDefinitions typeDefinitions = null;
            // Type definitions are always read from the driver root, even when element has been
            // narrowed to an equipment, so equipment properties share the driver's definitions.
            var typeDefinitionsInfo = driverXDoc?.Elements().FirstOrDefault()?.Element(XmlConditionNames.TypeDefinitions);
            if (typeDefinitionsInfo != null)
            {
                typeDefinitions = ReadTypeDefinitions(typeDefinitionsInfo);
            }

            IList<IDictionary<string, object>> properties = new List<IDictionary<string, object>>();
            // SioType is handled apart from the generic condition path: its dependants (Flow and
            // VCC) come from the COMPort interface list and the UI layout rather than from
            // Condition elements.
            if (conditionDeterminerName == "SioType")
            {
                AddAffectedConditionPropertiesForSIOType(information.Element(COMPort).Element("InterfaceList").Elements("Interface"), conditionDeterminerData, propertyDataGetter, uiLayout, properties, information);
            }
            else
            {
                IEnumerable<XElement> conditions;

                // This code has been added to get the properties based on the x-path value
                if (!string.IsNullOrEmpty(xpathValue))
                {
                    // When a path is given, only the conditions directly under that one node are
                    // used. A path that matches nothing yields null conditions.
                    conditions = element.XPathSelectElement(xpathValue)?.Elements(XmlConditionNames.Condition);
                }
                else
                {
                    // The union finds the determiner both as a top-level property and nested at
                    // any depth under PropertyInfo, so conditions on nested properties are also
                    // evaluated.
                    conditions = element.XPathSelectElements($"(PropertyInfo/Property[@Name=\"{conditionDeterminerName}\"]) | (PropertyInfo/*//Property[@Name=\"{conditionDeterminerName}\"])").SelectMany(p => p.Elements(XmlConditionNames.Condition));
                }

                ParentXpathValue = string.Empty;

                // The static parent path is overwritten on every call. Later XPath building in
                // AddAffectedConditionProperties relies on this value.
                ParentXpathValue = xpathValue;

                AddAffectedConditionProperties(conditions, conditionDeterminerData, propertyDataGetter, uiLayout, properties, information, typeDefinitions);
            }

            return properties;
        }

        /// <summary>
        /// Method to Get the properties for device Address
        /// </summary>
        /// <param name="conditionDeterminerName">The condition determining name</param>
        /// <param name="conditionDeterminerData">the conditions determining data</param>
        /// <param name="xmlDirectory">the xml directory</param>
        /// <param name="dataType">the data type</param>
        /// <param name="propertyDataGetter">the property data getter</param>
        /// <returns>the affected properties</returns>
        public static IList<IDictionary<string, object>> GetDeviceAddressConditionAffectedProperties(string conditionDeterminerName, object conditionDeterminerData, string xmlDirectory, string dataType, Func<string, object> propertyDataGetter)
        {
            // Despite its name, xmlDirectory is parsed here as XML content, not as a path.
            XElement rootElement = XDocument.Parse(xmlDirectory)?.Root;
            // Device-address properties carry no XPath, so the shared parent path is cleared
            // before conditions are evaluated.
            ParentXpathValue = null;
            rootElement = GetConfigurationRootElement(rootElement, dataType);

            if (rootElement == null)
            {
                return null;
            }

            XElement uiLayout = rootElement.Element(XmlConditionNames.UILayout);
            IList<IDictionary<string, object>> properties = new List<IDictionary<string, object>>();
            IEnumerable<XElement> conditions = rootElement.XPathSelectElements($"(PropertyInfo/Property[@Name=\"{conditionDeterminerName}\"]) | (PropertyInfo/*//Property[@Name=\"{conditionDeterminerName}\"])").SelectMany(p => p.Elements(XmlConditionNames.Condition));

            XElement information = rootElement.Element(XmlConditionNames.Information);
            AddAffectedConditionProperties(conditions, conditionDeterminerData, propertyDataGetter, uiLayout, properties, information);
            return properties;
        }

        /// <summary>
        /// The Method to Get the PLC Device Info
        /// </summary>
        /// <param name="plcSeries">The PLC Series</param>
        /// <param name="plcModel">the plc model</param>
        /// <param name="lang">the language</param>
        /// <returns>the collection</returns>
        public static IDictionary<string, object> GetPlcDeviceInfo(string plcSeries, string plcModel, string lang)
        {
            if (string.IsNullOrEmpty(plcSeries) || string.IsNullOrEmpty(plcModel))
            {
                return EmptyDictionary;
            }

            // _plcInfoList is created only by InitializePlcInfo, so that must run before this
            // lookup.
            if (!_plcInfoList.TryGetValue(plcSeries, out PLCDeviceInformation device))
            {
                return EmptyDictionary;
            }

            if (!device.PlcInfoList.TryGetValue(plcModel, out XPathNavigator seriesNode))
            {
                return EmptyDictionary;
            }

            // The model node is replaced by a translated copy. When XDocLangConversionNode returns
            // null, for example for an empty language, the untranslated node is kept.
            seriesNode = XDocLangConversionNode(seriesNode, device.FileNameBase, lang) ?? seriesNode;

            return new Dictionary<string, object>
            {
                ["DriverInternalName"] = GetDriverInternalName(seriesNode),
                ["EquipmentInternalName"] = GetEquipmentInternalName(seriesNode),
                ["SupportedPorts"] = GetSuppotedPorts(seriesNode),
                ["SeriesName"] = plcSeries,
                ["ModelName"] = plcModel,
                ["CpuName"] = GetCpusDetails(seriesNode),
                ["LinkInterfaces"] = GetLinkInterfaces(seriesNode)
            };
        }

        /// <summary>
        /// The Method to Get the PLC Device Info from internal names
        /// </summary>
        /// <param name="driverInternalName">the driver Internal name</param>
        /// <param name="equipmentInternalName">the Equipment Internal Name</param>
        /// <param name="lang">the language</param>
        /// <returns>the collection</returns>
        public static IDictionary<string, object> GetPlcDeviceInfoFromInternalName(string driverInternalName, string equipmentInternalName, string lang)
        {
            // Uses the reverse index built in InitializePlcInfo. If several models share both
            // internal names, only the first one registered is returned.
            if (!_driverSeriesInformationList.TryGetValue(driverInternalName, out List<DriverSeriesInformation> internalNameList))
            {
                return EmptyDictionary;
            }

            DriverSeriesInformation driverSeriesInformation = internalNameList.FirstOrDefault(e => e.EquipmentInternalName == equipmentInternalName);
            if (driverSeriesInformation == null)
            {
                return EmptyDictionary;
            }

            return GetPlcDeviceInfo(driverSeriesInformation.SeriesName, driverSeriesInformation.ModelName, lang);
        }

        /// <summary>
        /// Method to Get the Plc Models for the series
        /// </summary>
        /// <param name="plcSeriesName">the plc series</param>
        /// <param name="lang">the language</param>
        /// <returns>the plc model list</returns>
        public static IEnumerable<Tuple<string, string>> GetPlcModels(string plcSeriesName, string lang)
        {
            var plcModelList = new List<Tuple<string, string>>();
            if (string.IsNullOrEmpty(plcSeriesName))
            {
                return plcModelList;
            }

            if (!_plcInfoList.TryGetValue(plcSeriesName, out PLCDeviceInformation parentNode))
            {
                return plcModelList;
            }

            foreach (var series in parentNode.PlcInfoList)
            {
                // Models whose translated DisplayName is empty are left out, so an unusable
                // language file yields an empty model list rather than names without display text.
                string displayName = XPathQuery(XDocLangConversionNode(series.Value, parentNode.FileNameBase, lang), "Identity/DisplayName/text()");
                if (!string.IsNullOrEmpty(displayName))
                {
                    plcModelList.Add(Tuple.Create(series.Key, displayName));
                }
            }

            return plcModelList;
        }

        /// <summary>
        /// Method to Get the Plc IOAdmin series
        /// </summary>
        /// <param name="lang">the langauge</param>
        /// <returns>the plc series list</returns>
        public static IEnumerable<Tuple<string, string>> GetPlcSeries(string lang)
        {
            var plcSeriesList = new List<Tuple<string, string>>();
            foreach (var node in _plcInfoList)
            {
                // Series nodes live in PLCs.xml, so the shared plcInfoFileNameBase is used here,
                // not the per-series FileNameBase that GetPlcModels uses.
                string displayName = XPathQuery(XDocLangConversionNode(node.Value.PlcNode, plcInfoFileNameBase, lang), "Identity/DisplayName/text()");
                if (!string.IsNullOrEmpty(displayName))
                {
                    plcSeriesList.Add(Tuple.Create(node.Key, displayName));
                }
            }

            return plcSeriesList;
        }

        /// <summary>
        /// The method to initialize the plc information
        /// </summary>
        /// <param name="infoFolder">the info path</param>
        public static void InitializePlcInfo(string infoFolder)
        {
            try
            {
                string xmlPath = Path.Combine(infoFolder, PLCInfoFileName);

                // local path changes for each language - cache the path without the language extension to support the same (don't need to load again)
                var fileBase = xmlPath.Substring(0, xmlPath.Length - Path.GetExtension(xmlPath).Length + 1);

                // if the file has not changed, then return
                if (string.Equals(plcInfoFileNameBase, fileBase, StringComparison.Ordinal))
                {
                    return;
                }

                // Both caches are cleared rather than replaced, so any caller holding the old
                // dictionary sees it empty once a different folder is loaded.
                if (_driverSeriesInformationList == null)
                {
                    _driverSeriesInformationList = new Dictionary<string, List<DriverSeriesInformation>>();
                }
                else
                {
                    _driverSeriesInformationList.Clear();
                }

                if (_plcInfoList == null)
                {
                    _plcInfoList = new Dictionary<string, PLCDeviceInformation>();
                }
                else
                {
                    _plcInfoList.Clear();
                }

                // cache again
                plcInfoFileNameBase = fileBase;

                XPathDocument plcDoc = new XPathDocument(xmlPath);
                foreach (XPathNavigator seriesNode in plcDoc.CreateNavigator().Select("/PLCDevices/PLCSeries").OfType<XPathNavigator>())
                {
                    // The series file name comes from the Name attribute of the Models child. A
                    // series without that attribute, or with an empty one, is skipped entirely.
                    string seriesName = seriesNode.SelectSingleNode("Models")?.GetAttribute("Name", string.Empty);
                    if (!string.IsNullOrEmpty(seriesName))
                    {
                        // xmlPath is reused here for the per-series file, for example
                        // "<infoFolder>\<seriesName>.xml".
                        xmlPath = Path.Combine(infoFolder, seriesName + XmlFileExtension);
                        XPathDocument seriesDoc = new XPathDocument(xmlPath);
                        XPathNodeIterator iter = seriesDoc.CreateNavigator().Select("/PLCInfo/Series");
                        PLCDeviceInformation device = new PLCDeviceInformation();
                        device.PlcNode = seriesNode;
                        // Dropping the last three characters ("xml") keeps the trailing dot, so
                        // the base matches the "base plus language part" form that
                        // XDocLangConversion expects.
                        device.FileNameBase = xmlPath.Substring(0, xmlPath.Length - 3);

                        foreach (XPathNavigator entryNode in iter.OfType<XPathNavigator>())
                        {
                            string modelName = entryNode.GetAttribute("Name", string.Empty);
                            if (!string.IsNullOrEmpty(seriesName))
                            {
                                // AddEntry keeps the first node seen for a model name, so a later
                                // duplicate Series entry with the same Name is ignored.
                                device.AddEntry(modelName, entryNode);

                                // The reverse index from driver internal name to (series, model,
                                // equipment) is built only for entries that carry an IOManager
                                // Driver property. GetPlcDeviceInfoFromInternalName depends on it.
                                string driverInternalName = GetDriverInternalName(entryNode);
                                if (!string.IsNullOrEmpty(driverInternalName))
                                {
                                    DriverSeriesInformation driverInformationData = new DriverSeriesInformation
                                    {
                                        EquipmentInternalName = GetEquipmentInternalName(entryNode),
                                        SeriesName = seriesName,
                                        ModelName = modelName
                                    };

                                    if (_driverSeriesInformationList.ContainsKey(driverInternalName))
                                    {
                                        _driverSeriesInformationList[driverInternalName].Add(driverInformationData);
                                    }
                                    else
                                    {
                                        _driverSeriesInformationList[driverInternalName] = new List<DriverSeriesInformation>() { driverInformationData };
                                    }
                                }
                            }
                        }

                        // A series is registered only when it yielded at least one model, so
                        // GetPlcModels never sees an empty series.
                        if (device.PlcInfoList.Count > 0)
                        {
                            _plcInfoList.Add(seriesName, device);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and then rethrown, so callers still see the failure. The
                // caches stay as they were when the exception occurred.
                Trace.WriteLine("DeviceInfo.InitializePlcInfo: Exception in contructor. Exception: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// The Method to check if the xml is valid
        /// </summary>
        /// <param name="filePath">the path of file</param>
        /// <param name="correctVersionString">the expected xml version</param>
        /// <returns>returns true of version is equal</returns>
        public static bool IsValidVersion(string filePath, string correctVersionString)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return false;
                }

                XDocument xDoc = XDocument.Load(filePath);
                XElement xmlElement = xDoc.Element("IODriverList");

                // A missing root element or Version attribute ends up in the catch and reports
                // false.
                return string.Equals(xmlElement.Attribute("Version").Value, correctVersionString, StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The method to Add affected conditional properties
        /// </summary>
        /// <param name="conditions">the condition</param>
        /// <param name="conditionDeterminerData">the conditions determining data</param>
        /// <param name="propertyDataGetter">the property data getter</param>
        /// <param name="uiLayout">the UI layout</param>
        /// <param name="affectedProperties">the affected property</param>
        /// <param name="information">the information node</param>
        /// <param name="typeDefinitions">the type definitions</param>
        private static void AddAffectedConditionProperties(IEnumerable<XElement> conditions, object conditionDeterminerData, Func<string, object> propertyDataGetter, XElement uiLayout, IList<IDictionary<string, object>> affectedProperties, XElement information, TypeDefinitions typeDefinitions = null)
        {
            conditions = conditions?.Where(x => IsConditionMatched(x, conditionDeterminerData));

            if (conditions == null || !conditions.Any())
            {
                return;
            }

            foreach (XElement condition in conditions)
            {
                IEnumerable<XElement> propertyConditions = condition?.Elements(XmlConditionNames.Property);
                if (propertyConditions == null || !propertyConditions.Any())
                {
                    return;
                }

                foreach (XElement conditionedProperty in propertyConditions)
                {
                    // Sub-conditions are resolved with the current value of the nested property,
                    // fetched through propertyDataGetter, so properties that depend on it are
                    // added before the property itself.
                    IEnumerable<XElement> subConditions = conditionedProperty.Elements(XmlConditionNames.Condition);

                    object data = propertyDataGetter.Invoke(conditionedProperty.Attribute(XmlConditionNames.Name).Value);
                    AddAffectedConditionProperties(subConditions, data, propertyDataGetter, uiLayout, affectedProperties, information, typeDefinitions);

                    List<EnumValueItem> choiceList = null;
                    XAttribute uiPath = conditionedProperty.Attribute(XmlConditionNames.UIPath);
                    string propName = conditionedProperty.Attribute(XmlConditionNames.Name).Value;
                    string propType = conditionedProperty.Attribute(XmlConditionNames.Type).Value;
                    string itemType = conditionedProperty.Attribute(XmlConditionNames.ItemType)?.Value;

                    // Retrieve the Type Definition Attributes Value
                    if (itemType != null && typeDefinitions != null)
                    {
                        var typeDefValues = GetTypeDefinitionPropertyValue(typeDefinitions, itemType, conditionedProperty, data);

                        if (typeDefValues != null)
                        {
                            affectedProperties.Add(typeDefValues);
                            continue;
                        }
                    }

                    XElement choiceRuleitem = conditionedProperty.Element(XmlConditionNames.Rule);
                    string defaultValue = GetPropertyValue(propertyDataGetter, conditionedProperty, choiceRuleitem, uiLayout);

                    // A name already added, for example by a deeper recursion step, is not added
                    // again. The first dictionary for a name therefore wins.
                    if (!affectedProperties.Any(p => p[DriverElementAtt.Name].ToString() == propName))
                    {
                        AddChoiceRuleAffcetedConditionProperties(uiLayout, ref choiceList, uiPath, ref propName, ref propType, choiceRuleitem, information, defaultValue);
                        IDictionary<string, object> properties = GetPropertyObject(propName, defaultValue, propType, choiceList);
                        affectedProperties.Add(properties);

                        // ParentXpathValue is static state. It is set by
                        // GetConditionAffectedProperties or by SetXpathForParentProperty and read
                        // here, so the order of those calls decides which XPath is written.
                        if (!string.IsNullOrEmpty(ParentXpathValue))
                        {
                            string xpathValue = GetConditionPropXpathValue(conditionedProperty, ParentXpathValue, conditionDeterminerData, condition);
                            SetXpathForDriverProperty(conditionedProperty, condition, xpathValue, affectedProperties, true);
                        }
                    }
                }
            }
        }

        private static Dictionary<string, object> GetTypeDefinitionPropertyValue(TypeDefinitions typeDefinitions, string itemType, XElement propertyElement, object conditionData)
        {
            TypeDefinition typeDefinition = typeDefinitions.TypeDefinition.FirstOrDefault(td => td.Name == itemType);
            if (typeDefinition == null)
            {
                return null;
            }

            string propertyName = propertyElement?.Attribute(XmlConditionNames.Name)?.Value;
            XElement rule = propertyElement?.Element(XmlConditionNames.Rule);
            string rangeValue = rule?.Value;
            string ruleType = rule?.Attribute(XmlConditionNames.Type)?.Value;

            object defaultValue = GetSpreadsheetData(typeDefinition, ReadDefaultValues(propertyElement));

            IListProperty listProperty = conditionData as IListProperty;
            if (listProperty != null && listProperty.Count == 0)
            {
                listProperty = null;
            }

            return new Dictionary<string, object>
            {
                { DriverElementAtt.Name, propertyName },
                { DriverElementAtt.Type, XmlPropertyTypes.List },
                { DriverElementAtt.Value, listProperty ?? defaultValue },
                { DriverElementAtt.Rule, rangeValue },
                { DriverElementAtt.RuleType, ruleType }
            };
        }

        /// <summary>
        /// The method to add the affected conditional properties for SIO Type
        /// </summary>
        /// <param name="interfaceList">the interface list</param>
        /// <param name="conditionDeterminerData">the conditions determining data</param>
        /// <param name="propertyDataGetter">the propert data getter</param>
        /// <param name="uiLayout">the ui layout</param>
        /// <param name="affectedProperties">the affected properties</param>
        /// <param name="information">the information</param>
        private static void AddAffectedConditionPropertiesForSIOType(IEnumerable<XElement> interfaceList, object conditionDeterminerData, Func<string, object> propertyDataGetter, XElement uiLayout, IList<IDictionary<string, object>> affectedProperties, XElement information)
        {
            int index = 0;
            int flowValue = 0;
            foreach (XElement interfaces in interfaceList)
            {
                // conditionDeterminerData is the zero-based position of the selected interface. A
                // value that does not parse becomes 0, which selects the first interface.
                int.TryParse(conditionDeterminerData.ToString(), out int SIOTypeValue);
                if (index == SIOTypeValue)
                {
                    List<EnumValueItem> flowChoiceList = new List<EnumValueItem>();
                    string[] flowValues = interfaces.Element("Flow").Value.Split('|');

                    if (flowValues != null && flowValues.Count() > 0)
                    {
                        foreach (string value in flowValues)
                        {
                            // flowValue is declared outside the loop, so the numbering continues
                            // across interfaces. Only one interface matches, so for it the
                            // numbering starts at 0.
                            EnumValueItem item = new EnumValueItem(flowValue++, value);
                            flowChoiceList.Add(item);
                        }
                    }

                    // Adding the flow ui properties to the changed condition
                    affectedProperties.Add(GetPropertyObject("Flow", string.Empty, XmlPropertyTypes.Choice, flowChoiceList));
                }

                index++;
            }

            foreach (XElement interfaces in uiLayout?.Element("Fields").Elements("Field"))
            {
                if (interfaces.Attribute("Name").Value == "VCC")
                {
                    int.TryParse(conditionDeterminerData.ToString(), out int value);
                    List<EnumValueItem> voltageChoiceList = new List<EnumValueItem>();

                    // Only an SIO type of 0 offers the VCC choices from the field's identity
                    // string, split on '/'. For example "5V/12V" gives 0=5V and 1=12V. Any other
                    // type offers only "NONE".
                    if (value == 0)
                    {
                        string[] values = (interfaces.Element("Identity")?.Element("String")?.Value).Split('/');

                        if (values != null && values.Count() > 0)
                        {
                            int choiceIndex = 0;
                            foreach (string vcc in values)
                            {
                                EnumValueItem item = new EnumValueItem(choiceIndex++, vcc);
                                voltageChoiceList.Add(item);
                            }
                        }
                    }
                    else
                    {
                        EnumValueItem item = new EnumValueItem(0, "NONE");
                        voltageChoiceList.Add(item);
                    }

                    // Adding the voltage ui properties to the changed condition
                    affectedProperties.Add(GetPropertyObject("VCC", string.Empty, XmlPropertyTypes.Choice, voltageChoiceList));
                }
            }
        }

        /// <summary>
        ///  Method to add Affected Ccondition Properties
        /// </summary>
        /// <param name="uiLayout">The Ui Layout for propertyes</param>
        /// <param name="choiceList">The driver combobox value choices</param>
        /// <param name="uiPath">Ui Path values</param>
        /// <param name="propName">Name of the property</param>
        /// <param name="propType">Type of the Property</param>
        /// <param name="choiceRuleitem">The Choiceitem in PropertyInfo for rule</param>
        /// <param name="information">the information</param>
        /// <param name="defaultValue">The Default Valus</param>
        private static void AddChoiceRuleAffcetedConditionProperties(XElement uiLayout, ref List<EnumValueItem> choiceList, XAttribute uiPath, ref string propName, ref string propType, XElement choiceRuleitem, XElement information, string defaultValue)
        {
            // Start of the variables for Conditional properties
            if (choiceRuleitem != null)
            {
                // Only a rule of type Choice narrows the offered items. Range and other rule types
                // leave the list as built from the UI layout.
                XElement changedChoice = choiceRuleitem.Attribute(XmlConditionNames.Type)?.Value == rule_Type.Choice ? choiceRuleitem : null;
                if (changedChoice != null && uiPath != null)
                {
                    GetPropertyFeildValues(uiLayout, uiPath, propName, out XElement fields, out XElement propertyField);
                    choiceList = new List<EnumValueItem>();

                    // Update the choicelist
                    string correctPropType = propertyField?.Attribute(XmlConditionNames.Type)?.Value;
                    // The UI layout field type takes precedence over the type declared on the
                    // conditioned property.
                    propType = correctPropType ?? propType;

                    string conditionalDefaultValue = string.Empty;
                    // propName is passed for both the name and the output name, so the field is
                    // looked up and reported under the same name.
                    GetDriverProperties(fields, choiceList, ref propName, ref propName, ref propType, information, ref defaultValue, conditionalDefaultValue);

                    // Calling method to Fillterout the Choices Basedn on Choice Rule tag to be displayed.
                    FillterPropertyValueBasedOnChoice(ref choiceList, changedChoice);
                }
            }

            // End of the variables for conditional properties
        }

        /// <summary>
        /// The method to Add conditional properties
        /// </summary>
        /// <param name="element">The node passed</param>
        /// <param name="property">The Child Property</param>
        /// <param name="propName">property name</param>
        /// <param name="propType">property type</param>
        /// <param name="defaultValue">default value</param>
        /// <param name="props">Properties</param>
        /// <param name="name">the name</param>
        /// <param name="groups">The Port-group</param>
        /// <param name="groupName">The Group Name</param>
        /// <param name="groupNameList">the group name list</param>
        /// <param name="childItems">the child items</param>
        /// <param name="typeDefinitions">the type definitions</param>
        private static void AddConditionalProperties(XElement element, XElement property, string propName, string propType, string defaultValue, List<object> props, ref string name, XElement groups, string groupName, List<string> groupNameList, List<object> childItems, TypeDefinitions typeDefinitions)
        {
            /* Adding the Conditional Properties in the Driver xml file if the condition is satisfied In Driver */
            string elementname = element.Name.ToString();

            // Conditional properties are resolved one way for the Driver and another for
            // Equipment; any other element name adds none.
            if (elementname == ModuleType.Driver)
            {
                IEnumerable<XElement> conditions = property?.Elements(XmlConditionNames.Condition);
                if (conditions != null && conditions.Any())
                {
                    FindRecursiveCondtionsForDriver(element, property, defaultValue, props, name);
                }
            }
            else
            {
                if (elementname == ModuleType.Equipment)
                {
                    AddCondtionForEquipments(element, ref propName, ref propType, defaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, elementname, property, props, typeDefinitions);
                }
            }
        }

        /// <summary>
        /// The method to Add childrens for condition properties
        /// </summary>
        /// <param name="element">The element passed</param>
        /// <param name="name">The Name</param>
        /// <param name="groups">the groiuarynodes</param>
        /// <param name="groupName">Then the group name</param>
        /// <param name="groupNameList">the group name list</param>
        /// <param name="childItems">the child items</param>
        /// <param name="conProperty">the Property</param>
        /// <param name="conditionalType">the conditional type</param>
        /// <param name="conditionalDefaultValue">the conditonal default value</param>
        /// <param name="props">the properties</param>
        /// <param name="isParentConsidered">Parent Considered</param>
        /// <param name="typeDefinitions">the type definitions</param>
        private static void AddConditionPropertyChildren(XElement element, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, XElement conProperty, ref string conditionalType, string conditionalDefaultValue, List<object> props, bool isParentConsidered, TypeDefinitions typeDefinitions)
        {
            IEnumerable<XElement> propertyCondition = conProperty.Elements("Condition");
            // Equipment sub-conditions are evaluated against the conditioned property's own
            // Default, not against the parent's value.
            string conditionDefaultValue = conProperty?.Element(XmlConditionNames.Default) == null ? string.Empty : conProperty?.Element(DriverExNames.Default)?.Value;

            if (propertyCondition != null && propertyCondition.Any())
            {
                foreach (XElement condition in propertyCondition)
                {
                    AddEquipmentSpecificConditionalproperty(element, ref name, ref conditionalType, conditionalDefaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, condition, conditionDefaultValue, props, isParentConsidered, typeDefinitions);
                }
            }
        }

        /// <summary>
        /// The method to Add conditon for equipment
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="propName">the property name</param>
        /// <param name="propType">The property type</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="name">The name</param>
        /// <param name="groups">The groups</param>
        /// <param name="groupName">The group name</param>
        /// <param name="groupNameList">The group name list</param>
        /// <param name="childItems">The child items</param>
        /// <param name="elementName">The element name</param>
        /// <param name="property">The property</param>
        /// <param name="props">The properties</param>
        /// <param name="typeDefinitions">The type definitions</param>
        private static void AddCondtionForEquipments(XElement element, ref string propName, ref string propType, string defaultValue, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, string elementName, XElement property, List<object> props, TypeDefinitions typeDefinitions)
        {
            IEnumerable<XElement> propertySubCondition = property.Elements("Condition");

            if (propertySubCondition != null && propertySubCondition.Any())
            {
                FindRecursiveConditionsForEquipments(ref propName, ref propType, defaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, element, property, props, typeDefinitions);
            }
        }

        /// <summary>
        ///  The method to Add DriverSpecific conditional properties
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="props">the properties</param>
        /// <param name="name">the name</param>
        /// <param name="condition">the condition</param>
        /// <param name="propDefaultValue">the property default value</param>
        private static void AddDriverSpecficConditionalProperty(XElement element, string defaultValue, List<object> props, string name, XElement condition, string propDefaultValue)
        {
            // The driver branch is satisfied when the owning property's XML Default equals the
            // condition value (case-insensitive). Runtime values are not used here.
            bool isConditionSatisfied = PropertconditionEvaluation(condition, propDefaultValue);
            string parentXpathValue = GetParentXpathValue(props, condition);

            foreach (XElement prop in condition?.Elements(XmlConditionNames.Property))
            {
                string propName = prop?.Attribute(XmlConditionNames.Name).Value;
                string propType = prop?.Attribute(XmlConditionNames.Type).Value;
                string conditionalDefaultValue = prop?.Element(XmlConditionNames.Default) == null ? string.Empty : prop?.Element(XmlConditionNames.Default)?.Value;
                XAttribute uiPath = prop?.Attribute(XmlConditionNames.UIPath);
                string conditionalType = string.Empty;
                string conditionName = string.Empty;
                List<EnumValueItem> choiceList = new List<EnumValueItem>();
                GetUiPathSpecificPropertyType(element, ref propName, ref conditionalDefaultValue, uiPath, ref conditionalType, ref conditionName, choiceList);
                XElement choiceRuleitem = prop?.Element(XmlConditionNames.Rule);
                bool hideProperty = Convert.ToBoolean(prop?.Attribute("Hidden")?.Value, CultureInfo.InvariantCulture);
                bool readOnly = Convert.ToBoolean(prop?.Attribute("ReadOnly")?.Value, CultureInfo.InvariantCulture);
                string rangeValue = choiceRuleitem?.Value;
                string ruleType = choiceRuleitem?.Attribute(XmlConditionNames.Type)?.Value;

                List<object> childItems = new List<object>();

                // Remove the Properties in the Condition Is Satisfied
                PropertyCheck(ref props, isConditionSatisfied, propName, propType, conditionalDefaultValue, ref conditionalType, ref conditionName);

                // Method to Remove Property based if in the List
                if (isConditionSatisfied)
                {
                    RemovePropertyFromList(conditionalDefaultValue, propName);
                }

                // Properties of a branch that is not satisfied are still added; if the name is
                // already present, AddProperties skips them.
                AddProperties(ref conditionalType, ref conditionName, ref conditionalDefaultValue, ref name, ref rangeValue, ref ruleType, props, childItems, choiceList, hideProperty, readOnly);

                SetXpathForProperty(prop, condition, parentXpathValue, props, isConditionSatisfied);

                SetBaseType(props, propType);

                // Nested conditions are evaluated against this property's Default, with no limit
                // on depth.
                RecursivePropertyCondition(element, props, name, prop, conditionalDefaultValue);
            }
        }

        /// <summary>
        /// The method to add Equpment specific conditional property
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="propName">the property name</param>
        /// <param name="propType">the prop type</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="name">the name</param>
        /// <param name="groups">the groups</param>
        /// <param name="groupName">the group name</param>
        /// <param name="groupNameList">the gorup name list</param>
        /// <param name="childItems">the child itemss</param>
        /// <param name="condition">the condition</param>
        /// <param name="propDefaultValue">the property default value</param>
        /// <param name="props">the props</param>
        /// <param name="isParentConsidered">the parents Considered</param>
        /// <param name="typeDefinitions">the type definitoins</param>
        private static void AddEquipmentSpecificConditionalproperty(XElement element, ref string propName, ref string propType, string defaultValue, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, XElement condition, string propDefaultValue, List<object> props, bool isParentConsidered, TypeDefinitions typeDefinitions)
        {
            XElement uiLayout = element.Element(XmlConditionNames.UILayout);
            // A child branch counts as satisfied only when its parent branch was satisfied and its
            // own Default matches.
            bool isConditionSatisfied = isParentConsidered && PropertconditionEvaluation(condition, propDefaultValue);

            string parentXpathValue = GetParentXpathValue(childItems, condition);

            foreach (XElement conProperty in condition?.Elements("Property"))
            {
                // When the condition is satisfied, this call also removes an earlier group child
                // with the same name, so the conditional version replaces it.
                GetEquipmentConditionPropertyValue(out propName, out propType, isConditionSatisfied, conProperty, out string conName, out string conditionalType, out XAttribute uiPath, out string conditionalDefaultValue, out string conditionalUiPath, out bool hidden, out bool readOnly);

                // The UI layout check uses != false, so a missing UI layout still lets the
                // property pass.
                if (groups != null || uiLayout?.HasElements != false)
                {
                    if (uiPath != null)
                    {
                        GetEquipmentProperties(element, groups, ref conName, ref propName, ref propType, ref groupName, conditionalUiPath, groupNameList, conditionalDefaultValue, hidden, readOnly, typeDefinitions, conProperty);
                        if (XmlEquipmentGroupInfo.IsGroupAdded)
                        {
                            childItems.Clear();
                            childItems.AddRange(XmlEquipmentGroupInfo.ChildItems);
                            SetXpathForProperty(conProperty, condition, parentXpathValue, childItems, isConditionSatisfied);

                            SetBaseType(childItems, conditionalType);

                            AddConditionPropertyChildren(element, ref name, groups, ref groupName, groupNameList, ref childItems, conProperty, ref conditionalType, conditionalDefaultValue, props, isParentConsidered, typeDefinitions);
                        }
                        else
                        {
                            childItems = XmlEquipmentGroupInfo.ChildItems?.ToList();

                            // Adding the xpath value in the childitems
                            SetXpathForProperty(conProperty, condition, parentXpathValue, childItems, isConditionSatisfied);
                            SetBaseType(childItems, conditionalType);
                            AddConditionPropertyChildren(element, ref name, groups, ref groupName, groupNameList, ref childItems, conProperty, ref conditionalType, conditionalDefaultValue, props, isParentConsidered, typeDefinitions);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The method to Add properties without group
        /// </summary>
        /// <param name="props">the properties</param>
        /// <param name="propType">the property type</param>
        /// <param name="propName">the property name</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="name">the name</param>
        /// <param name="rule">the rule</param>
        /// <param name="ruleType">the rule type</param>
        /// <param name="childItems">the child items</param>
        /// <param name="hidden">the hidden</param>
        /// <param name="readOnly">the read only</param>
        /// <param name="type">the type</param>
        /// <param name="choiceList">the choice list</param>
        private static void AddPropertiesWithGroupNull(List<object> props, ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> childItems, bool hidden, bool readOnly, string type, List<EnumValueItem> choiceList)
        {
            if (string.IsNullOrEmpty(propType))
            {
                propType = type;
            }

            if (string.IsNullOrEmpty(propName))
            {
                propName = name;
            }

            AddProperties(ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, props, childItems, choiceList, hidden, readOnly);
            SetXpathForParentProperty(name, props);
            SetBaseType(props, type);
        }

        /// <summary>
        /// Method to Add Properties and Conditions
        /// </summary>
        /// <param name="element">driver root element</param>
        /// <param name="typeDefinitions">the type definition object</param>
        /// <param name="property">the Xml prooperty</param>
        /// <param name="sioDefaultValue">the SIO Def value</param>
        /// <param name="elementName">the Element name</param>
        /// <param name="props">the properties list</param>
        /// <param name="groupNameList">the groupname list</param>
        /// <param name="childItems">the child items list</param>
        /// <returns>the default SIO value</returns>
        private static string AddPropertyAndConditions(XElement element, TypeDefinitions typeDefinitions, XElement property, string sioDefaultValue, string elementName, List<object> props, List<string> groupNameList, ref List<object> childItems)
        {
            string name = property.Attribute(XmlConditionNames.Name).Value;
            TypeDefinition typeDefinition = null;

            typeDefinition = GetTypeDefinition(typeDefinitions, property, typeDefinition);

            // InternalName and ModuleName are identity values, not editable properties, so they
            // are never listed.
            if (name.Equals(DriverElementAtt.InternalName, StringComparison.OrdinalIgnoreCase) || name.Equals(DriverElementAtt.ModuleName, StringComparison.OrdinalIgnoreCase))
            {
                return sioDefaultValue;
            }

            string type = property.Attribute(XmlConditionNames.Type).Value;
            string defaultValue = property.Element(XmlConditionNames.Default) != null ? property.Element(XmlConditionNames.Default).Value : string.Empty;

            XElement choiceRuleitem = property.Element(XmlConditionNames.Rule);
            string rangeValue = choiceRuleitem?.Value;
            string ruleType = choiceRuleitem?.Attribute(XmlConditionNames.Type)?.Value;

            // The SioType default is carried forward through the return value to later serial Flow
            // and power properties in the same pass.
            if (name == DriverElementAtt.SioType)
            {
                sioDefaultValue = defaultValue;
            }

            bool hidden = Convert.ToBoolean(property.Attribute("Hidden")?.Value, CultureInfo.InvariantCulture);
            bool readOnly = Convert.ToBoolean(property.Attribute("ReadOnly")?.Value, CultureInfo.InvariantCulture);

            XElement information = element.Element(XmlConditionNames.Information);
            XElement uiLayout = element.Element(XmlConditionNames.UILayout);

            XElement fields = uiLayout?.Element(XmlConditionNames.Fields);
            XElement groups = uiLayout?.Element(XmlConditionNames.Groups);

            string propType = string.Empty;
            string propName = string.Empty;
            string groupName = string.Empty;

            List<EnumValueItem> choiceList = new List<EnumValueItem>();

            string uiPath = property.Attribute("UIPath")?.Value;

            if (elementName == ModuleType.Driver)
            {
                GetDriverProperties(fields, choiceList, ref name, ref propName, ref propType, information, ref defaultValue, sioDefaultValue);
            }

            if (elementName == ModuleType.Equipment)
            {
                // String encode and string mode become fixed choice lists, shown only when the
                // parent's information declares EnableStringEncoding.
                if (name == XmlEquipmentProperty.StringEncode || name == XmlEquipmentProperty.StringMode)
                {
                    AddStringEncodingProperties(element, props, ref propType, ref propName, ref defaultValue, ref name, ref rangeValue, ref ruleType, null, hidden, readOnly);
                    return sioDefaultValue;
                }

                // Equipment properties without a UI path, or with an empty layout, are added flat
                // rather than inside a group.
                if ((groups == null && uiLayout?.HasElements == false) || property.Attribute(XmlConditionNames.UIPath) == null)
                {
                    AddProprtiesRecursively(element, props, groupNameList, childItems, property, ref name, type, ref defaultValue, ref rangeValue, ref ruleType, hidden, readOnly, groups, ref propType, ref propName, groupName, choiceList);
                    return sioDefaultValue;
                }

                GetEquipmentProperties(element, groups, ref name, ref propName, ref propType, ref groupName, uiPath, groupNameList, defaultValue, hidden, readOnly, typeDefinitions, property);

                // For a group that already exists, the new child joins the group's children and no
                // second Struct entry is added.
                if (XmlEquipmentGroupInfo.IsGroupAdded)
                {
                    childItems.Clear();
                    childItems.AddRange(XmlEquipmentGroupInfo.ChildItems);
                    SetXpathForParentProperty(name, props);

                    SetBaseType(childItems, type);

                    AddConditionalProperties(element, property, propName, propType, defaultValue, props, ref name, groups, groupName, groupNameList, childItems, typeDefinitions);
                    return sioDefaultValue;
                }
                else
                {
                    childItems = XmlEquipmentGroupInfo.ChildItems?.ToList();
                    SetBaseType(childItems, type);
                }
            }

            SetPropertyType(ref propType, ref propName, type, name);

            AddProperties(ref propType, ref propName, ref defaultValue, ref name, ref rangeValue, ref ruleType, props, childItems, choiceList, hidden, readOnly);
            SetBaseType(props, type);
            SetXpathForParentProperty(name, props);
            AddConditionalProperties(element, property, propName, propType, defaultValue, props, ref name, groups, groupName, groupNameList, childItems, typeDefinitions);
            return sioDefaultValue;
        }

        /// <summary>
        /// The method to add properties recursively to the properties node
        /// </summary>
        /// <param name="element">the element Xml</param>
        /// <param name="props">the properties</param>
        /// <param name="groupNameList">the group name</param>
        /// <param name="childItems">the child items</param>
        /// <param name="property">the property</param>
        /// <param name="name">the property name</param>
        /// <param name="type">the type</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="rule">the rule</param>
        /// <param name="ruleType">the rule type</param>
        /// <param name="hidden">the visbility of property</param>
        /// <param name="readOnly">the property is read only</param>
        /// <param name="groups">the groups</param>
        /// <param name="propType">the property type</param>
        /// <param name="propName">the property name</param>
        /// <param name="groupName">the group name</param>
        /// <param name="choiceList">the combo box list</param>
        private static void AddProprtiesRecursively(XElement element, List<object> props, List<string> groupNameList, List<object> childItems, XElement property, ref string name, string type, ref string defaultValue, ref string rule, ref string ruleType, bool hidden, bool readOnly, XElement groups, ref string propType, ref string propName, string groupName, List<EnumValueItem> choiceList)
        {
            AddPropertiesWithGroupNull(props, ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, childItems, hidden, readOnly, type, choiceList);
            AddConditionalProperties(element, property, propName, propType, defaultValue, props, ref name, groups, groupName, groupNameList, childItems, null);
        }

        /// <summary>
        /// Method to add the EnumValueItem to list
        /// </summary>
        /// <returns> List of enum value item</returns>
        private static List<EnumValueItem> AddStringEncodeValuesToList()
        {
            // The numbers 0 to 9 are the stored encoding values, so their order must stay as it
            // is.
            List<EnumValueItem> choiceSource = new List<EnumValueItem>();
            var item = new EnumValueItem(0, "UTF8");
            choiceSource.Add(item);

            item = new EnumValueItem(1, "UTF16");
            choiceSource.Add(item);

            item = new EnumValueItem(2, "ShiftJIS");
            choiceSource.Add(item);

            item = new EnumValueItem(3, "CodePage850");
            choiceSource.Add(item);

            item = new EnumValueItem(4, "GB2312");
            choiceSource.Add(item);

            item = new EnumValueItem(5, "BIG5");
            choiceSource.Add(item);

            item = new EnumValueItem(6, "KSC5601");
            choiceSource.Add(item);

            item = new EnumValueItem(7, "CodePage1251");
            choiceSource.Add(item);

            item = new EnumValueItem(8, "CodePage874");
            choiceSource.Add(item);

            item = new EnumValueItem(9, "CodePage1252");
            choiceSource.Add(item);

            return choiceSource;
        }

        /// <summary>
        /// The method to add String Encoding properites
        /// </summary>
        /// <param name="element">the XElement node</param>
        /// <param name="props">the poroperties</param>
        /// <param name="propType">the property type</param>
        /// <param name="propName">the property name</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="name">the name</param>
        /// <param name="rule">the rule</param>
        /// <param name="ruleType">the rule type</param>
        /// <param name="childItems">the child items</param>
        /// <param name="hidden">the hidden</param>
        /// <param name="readOnly">the read only</param>
        private static void AddStringEncodingProperties(XElement element, List<object> props, ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> childItems, bool hidden, bool readOnly)
        {
            if (element.Parent != null)
            {
                if (FindEnableStringEncodeProperty(element.Parent))
                {
                    // The property is hidden when EnableStringEncoding is false. Convert.ToBoolean
                    // accepts only "True"/"False", case-insensitive.
                    hidden = !Convert.ToBoolean(element.Parent.Element(XmlConditionNames.Information).XPathSelectElement(EnableStringEncodingPath).Value, CultureInfo.InvariantCulture);
                    AddStringModeAndEncodeProperties(props, ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, null, hidden, readOnly);
                }
            }
        }

        /// <summary>
        /// Method Add String Mode Properties
        /// </summary>
        /// <param name="props">The properties</param>
        /// <param name="propType">The property type</param>
        /// <param name="propName">The property name</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="name">the pruperty wname</param>
        /// <param name="rule">The rule</param>
        /// <param name="ruleType">the type</param>
        /// <param name="childItems">the child items</param>
        /// <param name="hidden">the hidden</param>
        /// <param name="readOnly">the read only</param>
        private static void AddStringModeAndEncodeProperties(List<object> props, ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> childItems, bool hidden, bool readOnly)
        {
            // Adding properties
            var choiceList = name == XmlEquipmentProperty.StringEncode ? AddStringEncodeValuesToList() : AddStringModeValuesToList();
            propType = XmlPropertyTypes.Choice;
            propName = name;
            string defval = defaultValue;
            // The encoding default is matched by display text, for example "UTF16" gives "1". The
            // mode default is matched by localization key, for example "BigEndian" gives "1". No
            // match gives null.
            defaultValue = name == XmlEquipmentProperty.StringEncode ? choiceList?.FirstOrDefault(x => x.DisplayText.Equals(defval.ToString()))?.Value.ToString(CultureInfo.InvariantCulture) : choiceList?.FirstOrDefault(x => x.LocalizationKey.Equals(defval.ToString()))?.Value.ToString(CultureInfo.InvariantCulture);
            AddProperties(ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, props, childItems, choiceList, hidden, readOnly);
            SetBaseType(props, XmlPropertyTypes.String);
        }

        /// <summary>
        /// Method to add string mode value item in list
        /// </summary>
        /// <returns>List value item for string mode</returns>
        private static List<EnumValueItem> AddStringModeValuesToList()
        {
            // Values 0 to 9 are stored, while the third argument is the key that defaults are
            // matched against.
            List<EnumValueItem> choiceSource = new List<EnumValueItem>();
            var item = new EnumValueItem(0, "Little Endian", "LittleEndian");
            choiceSource.Add(item);

            item = new EnumValueItem(1, "Big Endian", "BigEndian");
            choiceSource.Add(item);

            item = new EnumValueItem(2, "\"ABCD\" from top address", "CDABGHEF");
            choiceSource.Add(item);

            item = new EnumValueItem(3, "\"BADC\" from top address", "DCBAHGFE");
            choiceSource.Add(item);

            item = new EnumValueItem(4, "\"ABCD\" from bottom address", "EFGHABCD");
            choiceSource.Add(item);

            item = new EnumValueItem(5, "\"DCBA\" from top address", "BADCFEHG");
            choiceSource.Add(item);

            item = new EnumValueItem(6, "\"CDAB\" from top address", "ABCDEFGH");
            choiceSource.Add(item);

            item = new EnumValueItem(7, "\"DCBA\" from bottom address", "HGFEDCBA");
            choiceSource.Add(item);

            item = new EnumValueItem(8, "\"BADC\" from bottom address", "FEHGBADC");
            choiceSource.Add(item);

            item = new EnumValueItem(9, "\"CDAB\" from bottom address", "GHEFCDAB");
            choiceSource.Add(item);

            return choiceSource;
        }

        /// <summary>
        /// The method to check if the property is in the list
        /// </summary>
        /// <param name="propName">the property name</param>
        /// <param name="props">the properies</param>
        /// <returns>true if the item is present</returns>
        private static bool CheckIsItemPresent(string propName, List<object> props)
        {
            if (props == null || !props.Any())
            {
                return false;
            }

            foreach (object item in props)
            {
                if (item is Dictionary<string, object> o)
                {
                    object name = string.Empty;
                    o.TryGetValue(DriverElementAtt.Name, out name);

                    if (string.Equals(name.ToString(), propName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Method to Check if the item is present in the list
        /// </summary>
        /// <param name="childPropName">The child property name</param>
        /// <returns>True if the item is present</returns>
        private static bool CheckIsItemPresent(string childPropName)
        {
            if (XmlEquipmentGroupInfo.ChildItems == null || !XmlEquipmentGroupInfo.ChildItems.Any())
            {
                return false;
            }

            foreach (object item in XmlEquipmentGroupInfo.ChildItems)
            {
                if (item is Dictionary<string, object> o)
                {
                    object name = string.Empty;
                    o.TryGetValue(DriverElementAtt.Name, out name);

                    if (string.Equals(name.ToString(), childPropName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The method to check if property is in the ranges
        /// </summary>
        /// <param name="prop">the node</param>
        /// <param name="propDefaultValue">the property default value</param>
        /// <param name="ruleRangeValue">the range of the rule of the property</param>
        /// <returns>true if the property is in range</returns>
        private static bool CheckRange(XElement prop, string propDefaultValue, string ruleRangeValue)
        {
            if (!int.TryParse(propDefaultValue, out int propDefValue))
            {
                return false;
            }

            // A Range rule is "min..max". Splitting "1..247" on '.' gives {"1","","247"}, hence
            // exactly three parts and the use of indexes 0 and 2.
            string[] ranges = ruleRangeValue?.Split('.');

            if (ranges == null || !ranges.Any() || ranges.Count() != 3)
            {
                return false;
            }

            if (!int.TryParse(ranges[0], out int minRange))
            {
                return false;
            }

            if (!int.TryParse(ranges[2], out int maxRange))
            {
                return false;
            }

            // Both bounds are inclusive: with "1..247", the values 1 and 247 pass and 0 fails.
            if (propDefValue > maxRange || propDefValue < minRange)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check Range values for Range and Multivalue values
        /// </summary>
        /// <param name="prop">the property</param>
        /// <param name="choiceRuleitem">the options</param>
        /// <param name="propDefaultValue">the default value</param>
        /// <returns>the default value</returns>
        private static string CheckRangeValues(XElement prop, XElement choiceRuleitem, string propDefaultValue)
        {
            string ruleType = choiceRuleitem?.Attribute(XmlConditionNames.Type)?.Value;
            XElement ruleRange = ruleType == rule_Type.Range || ruleType == rule_Type.MultiValue ? choiceRuleitem : null;

            if (ruleRange != null)
            {
                string ruleRangeValue = ruleRange.Value;

                if (ruleType == rule_Type.Range)
                {
                    if (!CheckRange(prop, propDefaultValue, ruleRangeValue))
                    {
                        // An out-of-range value is replaced by the property's XML Default, or by
                        // empty when there is none, not clamped to the range.
                        propDefaultValue = prop.Element(XmlConditionNames.Default) != null ? prop.Element(XmlConditionNames.Default)?.Value : string.Empty;
                    }
                }
                else
                {
                    // A MultiValue rule mixes single values and ranges, for example "0,5..10,20".
                    // The value passes if it equals any listed value or falls in any range.
                    string[] values = ruleRangeValue.Split(',');
                    bool result = false;
                    foreach (string rrange in values)
                    {
                        if (rrange.Contains(".."))
                        {
                            result = result || CheckRange(prop, propDefaultValue, rrange);
                        }
                        else
                        {
                            result = result || rrange == propDefaultValue;
                        }
                    }

                    if (!result)
                    {
                        propDefaultValue = prop.Element(XmlConditionNames.Default) != null ? prop.Element(XmlConditionNames.Default)?.Value : string.Empty;
                    }
                }
            }

            return propDefaultValue;
        }

        /// <summary>
        /// The method to cretae Xpath value for condition
        /// </summary>
        /// <param name="parentNode"> the node</param>
        /// <returns>the xpath value for condition</returns>
        private static string ConditionXpathValue(XElement parentNode)
        {
            string xpathName = string.Empty;
            if (parentNode != null && parentNode.Name.ToString() == XmlXpathName.Condition)
            {
                string value = parentNode.Attribute("Value").Value;
                xpathName = $"Condition[@{XmlXpathName.Value}=\"{value}\"]/";
            }

            return xpathName;
        }

        /// <summary>
        /// The method to convert the data to string
        /// </summary>
        /// <param name="data">the data</param>
        /// <returns>the converted data</returns>
        private static string ConvertData(object data)
        {
            // Booleans become "0" or "1" so they compare with condition values and range rules
            // written as numbers in the XML.
            if (data is bool)
            {
                if ((bool)data == false)
                {
                    return "0";
                }

                return "1";
            }

            return data?.ToString();
        }

        /// <summary>
        /// The method to Create participant properties
        /// </summary>
        /// <param name="conditions">the conditions</param>
        /// <returns>the participant properties</returns>
        private static string CreateConditionParticipantProperties(IEnumerable<XElement> conditions)
        {
            // Names are collected from the direct Property children of each condition, from one
            // nested Property/Condition/Property level, and from anything deeper below that, then
            // de-duplicated and joined with commas.
            return string.Join(",", conditions
                .SelectMany(c => c.XPathSelectElements($"{XmlConditionNames.Property}|{XmlConditionNames.Property}/{XmlConditionNames.Condition}/{XmlConditionNames.Property}|{XmlConditionNames.Property}/{XmlConditionNames.Condition}/*//{XmlConditionNames.Property}").Select(p => p.Attribute(XmlConditionNames.Name).Value))
                .Distinct());
        }

        /// <summary>
        /// The method to Create the ENum Data
        /// </summary>
        /// <param name="property">the xml Property</param>
        /// <param name="field">the xml field</param>
        /// <returns>the enum data</returns>
        private static Dictionary<string, object> CreateEnumData(XmlProperty property, XmlField field)
        {
            List<EnumValueItem> enumValuesList = new List<EnumValueItem>();
            int dummyIndex = 0;

            foreach (Item item in field.Items.Item)
            {
                // Enum items are numbered by their position in the field, not by their Value
                // attribute, which here becomes the default display text.
                enumValuesList.Add(new EnumValueItem(dummyIndex, item.Value, item.Identity.String.StringID));
                dummyIndex++;
            }

            return new Dictionary<string, object>
            {
                { "EnumValuesList", enumValuesList },
                { "FallbackValue", enumValuesList.FirstOrDefault(e => e.DefaultDisplayText == property?.Value)?.Value ?? -1 }
            };
        }

        /// <summary>
        /// The method to filter the properites that are present in chioce
        /// </summary>
        /// <param name="choiceList">the choice list</param>
        /// <param name="choiceRule">the choice rule</param>
        private static void FillterPropertyValueBasedOnChoice(ref List<EnumValueItem> choiceList, XElement choiceRule)
        {
            List<EnumValueItem> exclusionList = new List<EnumValueItem>();
            string value = choiceRule.Value;

            // The rule lists the allowed item values separated by '|'. For example "0|2" keeps the
            // items whose Value is 0 or 2.
            string[] ch = value.Contains('|') ? value.Split('|') : new string[] { value };

            // When the counts are equal the list is assumed to need no filtering, and no values
            // are compared.
            if (choiceList.Count() == ch.Count())
            {
                return;
            }

            foreach (EnumValueItem item in choiceList)
            {
                // Comparison is against the invariant-culture text of each item's numeric Value,
                // not its display text.
                if (ch.FirstOrDefault(x => x == item.Value.ToString(CultureInfo.InvariantCulture)) == null)
                {
                    exclusionList.Add(item);
                }
            }

            foreach (EnumValueItem enumValue in exclusionList)
            {
                if (enumValue != null)
                {
                    if (choiceList.Any())
                    {
                        choiceList.Remove(enumValue);
                    }
                }
            }
        }

        /// <summary>
        /// The method to check if string encoding is allowed
        /// </summary>
        /// <param name="element">the xml node</param>
        /// <returns>true if string encoding property is present</returns>
        private static bool FindEnableStringEncodeProperty(XElement element)
        {
            XElement property = element.Element(XmlConditionNames.Information);
            if (property == null)
            {
                return false;
            }

            return property.XPathSelectElements(EnableStringEncodingPath).Any();
        }

        /// <summary>
        /// The method to find recursive conditions for equipments
        /// </summary>
        /// <param name="propName">the proerty name</param>
        /// <param name="propType">the property type</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="name">the name</param>
        /// <param name="groups">The groups node</param>
        /// <param name="groupName">the group name</param>
        /// <param name="groupNameList">the group name list</param>
        /// <param name="childItems">the child items</param>
        /// <param name="element">the node</param>
        /// <param name="property">the property</param>
        /// <param name="props">the properties</param>
        /// <param name="typeDefinitions">the type definitions</param>
        private static void FindRecursiveConditionsForEquipments(ref string propName, ref string propType, string defaultValue, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, XElement element, XElement property, List<object> props, TypeDefinitions typeDefinitions)
        {
            string equipmentDefaultValue = property?.Element(XmlConditionNames.Default) == null ? string.Empty : property?.Element(XmlConditionNames.Default)?.Value;

            foreach (XElement condition in property?.Elements(XmlConditionNames.Condition))
            {
                bool isConditionSatisfied = PropertconditionEvaluation(condition, equipmentDefaultValue);
                AddEquipmentSpecificConditionalproperty(element, ref propName, ref propType, defaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, condition, equipmentDefaultValue, props, isConditionSatisfied, typeDefinitions);
            }
        }

        /// <summary>
        /// The method to find the recursive conditions of driver
        /// </summary>
        /// <param name="element">the node</param>
        /// <param name="property">the property</param>
        /// <param name="defaultValue">the default property</param>
        /// <param name="props">the properties</param>
        /// <param name="name">the name</param>
        private static void FindRecursiveCondtionsForDriver(XElement element, XElement property, string defaultValue, List<object> props, string name)
        {
            string propertyDefaultValue = property?.Element(XmlConditionNames.Default) == null ? string.Empty : property?.Element(XmlConditionNames.Default)?.Value;

            foreach (XElement condition in property.Elements(XmlConditionNames.Condition))
            {
                AddDriverSpecficConditionalProperty(element, defaultValue, props, name, condition, propertyDefaultValue);
            }
        }

        /// <summary>
        /// Gets the bool value
        /// </summary>
        /// <param name="value">the input value</param>
        /// <returns>the output</returns>
        private static bool GetBoolValue(string value)
        {
            // Accepts "true"/"false" or an integer, where any positive number means true. Anything
            // else, including null, is false.
            bool output = false;
            if (!bool.TryParse(value, out output))
            {
                if (int.TryParse(value, out int result))
                {
                    if (result > 0)
                    {
                        output = true;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// The method to Get the Condition Participant properties
        /// </summary>
        /// <param name="element">the conditions</param>
        /// <returns>the participant properties</returns>
        private static IDictionary<string, string> GetConditionParticipantPath(XElement element)
        {
            // Keys are the names of the properties that own Condition elements at any depth below
            // PropertyInfo, mapped to the properties they can affect.
            var conditionParticipantsDictionary = element.XPathSelectElements("PropertyInfo/*//Condition")
                .GroupBy(c => c.Parent.Attribute(XmlConditionNames.Name).Value)
                .ToDictionary(
                    g => g.Key,
                    CreateConditionParticipantProperties);

            // Adding this section for the VCC and Flow changed conditions.
            XElement uiLayoutFields = element.Element(XmlConditionNames.UILayout)?.Element(XmlConditionNames.Fields);
            IEnumerable<XElement> uiLayoutField = uiLayoutFields?.Elements(XmlConditionNames.Field);
            string name = string.Empty;

            if (uiLayoutField != null)
            {
                foreach (XElement fields in uiLayoutField)
                {
                    name = fields?.Attribute(XmlConditionNames.Name)?.Value;
                    if (name == XmlConditioProperty.SioType)
                    {
                        break;
                    }
                }

                // A UI field named SioType adds a fixed dependency on Flow and VCC, matching the
                // SioType branch in GetConditionAffectedProperties. Add throws if a
                // Condition-based SioType entry already exists.
                if (name == XmlConditioProperty.SioType)
                {
                    conditionParticipantsDictionary.Add(XmlConditioProperty.SioType, $"{DriverProperties.Flow},{DriverProperties.VCC}");
                }
            }

            return conditionParticipantsDictionary;
        }

        /// <summary>
        /// The method to get the Condtion Property rule
        /// </summary>
        /// <param name="ruleType">the rule type</param>
        /// <param name="rule">the string rule</param>
        /// <param name="fieldName">the field name</param>
        /// <param name="conProperty">the synkpu property name</param>
        private static void GetConditionPropertyRule(ref string ruleType, ref string rule, string fieldName, XElement conProperty)
        {
            if (conProperty != null && !string.IsNullOrEmpty(fieldName))
            {
                if (conProperty.Attribute(XmlConditionNames.Name)?.Value == fieldName && XmlEquipmentGroupInfo.ChildItems != null && XmlEquipmentGroupInfo.ChildItems.Count > 0)
                {
                    Dictionary<string, object> lastTypeObject = XmlEquipmentGroupInfo.ChildItems.LastOrDefault() as Dictionary<string, object>;
                    // If the last child added already has this field name, its rule is cleared
                    // instead of a new rule being copied.
                    if (lastTypeObject["Name"].Equals(fieldName))
                    {
                        lastTypeObject["Rule"] = string.Empty;
                        return;
                    }

                    XElement rules = conProperty.Element("Rule");
                    rule = rules?.Value;
                    ruleType = rules?.Attribute("Type")?.Value;
                }
            }
        }

        /// <summary>
        /// THe method to get the XPath Value for condition accurance
        /// </summary>
        /// <param name="prop">the prop </param>
        /// <param name="xpathValue">the x path</param>
        /// <param name="conditionDeterminerData">conditionDetermining data</param>
        /// <param name="condition">the condition</param>
        /// <returns>the x path value</returns>
        private static string GetConditionPropXpathValue(XElement prop, string xpathValue, object conditionDeterminerData, XElement condition)
        {
            string _condQuery = string.Empty;

            // Getting the Xpath value for the condition
            string identityName = GetXpathName(xpathValue);

            if (prop != null)
            {
                _condQuery = RecursiveXpath(prop, _condQuery, identityName);
            }

            return _condQuery;
        }

        /// <summary>
        /// The method to read the configuration root element
        /// </summary>
        /// <param name="rootElement">the root element</param>
        /// <param name="dataType">the data type</param>
        /// <returns>the configuration element</returns>
        private static XElement GetConfigurationRootElement(XElement rootElement, string dataType)
        {
            foreach (XElement configuration in rootElement.Elements(XmlConditionNames.Configuration))
            {
                var dataTypes = configuration.Attribute(XmlConditionNames.Type).Value.Split('|');
                // Configuration Type holds a '|'-separated list, for example "Word|DWord". The
                // first Configuration that lists dataType exactly is used.
                if (dataTypes != null && dataTypes.Contains(dataType))
                {
                    return configuration;
                }
            }

            return null;
        }

        /// <summary>
        /// The method to get the cpu details
        /// </summary>
        /// <param name="seriesNode">the series node</param>
        /// <returns>the cpu detail</returns>
        private static string GetCpusDetails(XPathNavigator seriesNode)
        {
            XPathNavigator node = seriesNode.SelectSingleNode(@"Info/CPUs");
            return node?.Value;
        }

        /// <summary>
        /// Method to get the driver internal name
        /// </summary>
        /// <param name="seriesNode">The nide xml</param>
        /// <returns>the driver internal name</returns>
        private static string GetDriverInternalName(XPathNavigator seriesNode)
        {
            XPathNavigator node = seriesNode.SelectSingleNode(@"IOManager/Property[@ID=""Driver""]");
            return node?.Value;
        }

        /// <summary>
        /// The method to get the endriver properties
        /// </summary>
        /// <param name="fields">the fields in the ui layout</param>
        /// <param name="choiceList">the combobox list</param>
        /// <param name="name">the name</param>
        /// <param name="propName">the name of the property</param>
        /// <param name="propType">the property type</param>
        /// <param name="information">the information</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="sioDefaultValue">the sio default value</param>
        private static void GetDriverProperties(XElement fields, List<EnumValueItem> choiceList, ref string name, ref string propName, ref string propType, XElement information, ref string defaultValue, string sioDefaultValue)
        {
            foreach (XElement field in fields.Elements("Field"))
            {
                string fieldName = field.Attribute(XmlConditionNames.Name).Value;
                if (fieldName != name)
                {
                    continue;
                }

                propType = field.Attribute(DriverExNames.Type).Value;

                if (fieldName == name)
                {
                    // Serial field types draw their choices from the COMPort information. The XML
                    // default text is converted to an index, and the type is reported as Choice.
                    if (propType == XmlPropertyTypes.SerialType || propType == XmlPropertyTypes.SerialSpeed || propType == XmlPropertyTypes.SerialFlow || propType == XmlPropertyTypes.SerialPower)
                    {
                        propName = fieldName;
                        string serialPowerItems = field.Element("Identity")?.Element(Default.String)?.Value;
                        GetSpecialTypeItems(information, choiceList, ref defaultValue, propType, sioDefaultValue, serialPowerItems);
                        propType = XmlPropertyTypes.Choice;
                        break;
                    }
                }

                // Any other matching field uses its own Items list. Serial types never reach here
                // because of the break above.
                if (fieldName == name)
                {
                    field.Element(DriverExNames.Identity).Element(Default.String);
                    propName = fieldName;
                    UpdatechoiceList(ref choiceList, propType, field);
                    break;
                }
            }
        }

        /// <summary>
        /// The method to get the equipment Conditional property
        /// </summary>
        /// <param name="propName">the name of property</param>
        /// <param name="propType">the property type</param>
        /// <param name="isConditionSatisfied">the condition is satisfied</param>
        /// <param name="conProperty">the condition property</param>
        /// <param name="ConditionName">the condition name</param>
        /// <param name="conditionalType">the condition type</param>
        /// <param name="uiPath">the ui path</param>
        /// <param name="conditionalDefaultValue">the condition default value</param>
        /// <param name="conditionalUiPath">the ui path</param>
        /// <param name="hidden">the hidden</param>
        /// <param name="readOnly">the read only</param>
        private static void GetEquipmentConditionPropertyValue(out string propName, out string propType, bool isConditionSatisfied, XElement conProperty, out string ConditionName, out string conditionalType, out XAttribute uiPath, out string conditionalDefaultValue, out string conditionalUiPath, out bool hidden, out bool readOnly)
        {
            propName = string.Empty;
            propType = string.Empty;
            ConditionName = conProperty?.Attribute(XmlConditionNames.Name).Value;
            conditionalType = conProperty?.Attribute(XmlConditionNames.Type).Value;
            uiPath = conProperty.Attribute(XmlConditionNames.UIPath);

            conditionalDefaultValue = conProperty?.Element(XmlConditionNames.Default) == null ? string.Empty : conProperty?.Element(XmlConditionNames.Default)?.Value;

            conditionalUiPath = conProperty?.Attribute(XmlConditionNames.UIPath)?.Value;

            hidden = Convert.ToBoolean(conProperty?.Attribute(XmlConditionNames.Hidden)?.Value, CultureInfo.InvariantCulture);
            readOnly = Convert.ToBoolean(conProperty?.Attribute(XmlConditionNames.ReadOnly)?.Value, CultureInfo.InvariantCulture);

            // Removing the Added properties in the Driver Config File
            if (isConditionSatisfied)
            {
                RemovePropertyFromList(conditionalDefaultValue, ConditionName);
            }
        }

        /// <summary>
        /// The method to get th equipment ineternal name
        /// </summary>
        /// <param name="seriesNode">the series Node</param>
        /// <returns>the equipment internal name</returns>
        private static string GetEquipmentInternalName(XPathNavigator seriesNode)
        {
            XPathNavigator node = seriesNode.SelectSingleNode(@"IOManager/Property[@ID=""Equipment1""]");
            return node?.Value;
        }

        /// <summary>
        /// The method to get the equipment properties
        /// </summary>
        /// <param name="equipmentElement">the equipment</param>
        /// <param name="groups">the group node</param>
        /// <param name="name">the name</param>
        /// <param name="propName">the property name</param>
        /// <param name="propType">the property type</param>
        /// <param name="groupName">the group name</param>
        /// <param name="uiPath">the ui path</param>
        /// <param name="groupNameList">the group name list</param>
        /// <param name="defaultValue">the group value</param>
        /// <param name="hidden">the hidden</param>
        /// <param name="readOnly">the read only </param>
        /// <param name="typeDefinitions">the type depinitions</param>
        /// <param name="conProperty">the condition</param>
        private static void GetEquipmentProperties(XElement equipmentElement, XElement groups, ref string name, ref string propName, ref string propType, ref string groupName, string uiPath, List<string> groupNameList, string defaultValue, bool hidden, bool readOnly, TypeDefinitions typeDefinitions, XElement conProperty = null)
        {
            List<EnumValueItem> choiceList = new List<EnumValueItem>();

            string type = string.Empty;
            string propertyName = string.Empty;
            string groupElement = string.Empty;
            string rangevalue = string.Empty;
            string ruletype = string.Empty;

            // The first segment of UIPath names the group. For example "Comm.Baud" targets group
            // "Comm".
            string[] splitPath = uiPath?.Split('.');
            if (splitPath != null && splitPath.Any())
            {
                groupElement = splitPath[0];
            }

            // A group seen for the first time starts a fresh child collection in the static group
            // info. A repeated group sets IsGroupAdded, so that callers append to the existing
            // group instead of creating a new one.
            if (!groupNameList.Contains(groupElement))
            {
                if (!string.IsNullOrEmpty(groupElement))
                {
                    groupNameList.Add(groupElement);
                }

                XmlEquipmentGroupInfo.ChildItems = new ObservableCollection<object>();
                XmlEquipmentGroupInfo.IsGroupAdded = false;
            }
            else
            {
                XmlEquipmentGroupInfo.IsGroupAdded = true;
            }

            foreach (XElement possibility in groups?.Elements("Group") ?? Enumerable.Empty<XElement>())
            {
                groupName = possibility.Attribute(XmlConditionNames.Name).Value;

                if (splitPath != null && splitPath.Any() && splitPath[0] == groupName)
                {
                    propType = XmlPropertyTypes.Struct;
                    XElement propertyStringelements = possibility.Element("Identity").Element(Default.String);
                    propName = propertyStringelements.Value;

                    string order = string.Empty;
                    foreach (XElement field in possibility.Element("Fields").Elements("Field"))
                    {
                        string fieldName = field.Attribute(XmlConditionNames.Name).Value;
                        type = field.Attribute(DriverExNames.Type).Value;
                        order = field.Attribute(DriverExNames.Order).Value;
                        if (fieldName == name)
                        {
                            field.Element(DriverExNames.Identity).Element(Default.String);
                            propertyName = fieldName;
                            UpdatechoiceList(ref choiceList, type, field);
                            GetRule(equipmentElement, ref ruletype, ref rangevalue, fieldName);

                            // A Choice rule on the base property may be replaced by the rule on
                            // the conditioned property. Other existing rules are kept as they are.
                            if (!string.IsNullOrEmpty(ruletype) || !string.IsNullOrEmpty(rangevalue))
                            {
                                // Existing  rule exist need not check for conditional types
                                if (ruletype == rule_Type.Choice)
                                {
                                    GetConditionPropertyRule(ref ruletype, ref rangevalue, fieldName, conProperty);
                                }
                            }
                            else
                            {
                                // Check for RuleExist in The conditional properties
                                GetConditionPropertyRule(ref ruletype, ref rangevalue, fieldName, conProperty);
                            }

                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        // Fetching the Type definition Values.
                        TypeDefinition typeDefinitionValue = null;

                        if (typeDefinitions != null)
                        {
                            // The type definition for a spreadsheet child is chosen by the
                            // ItemType of the conditioned property, not by the field name.
                            string itemType = conProperty?.Attribute(XmlConditionNames.ItemType)?.Value;
                            typeDefinitionValue = typeDefinitions.TypeDefinition.FirstOrDefault(td => td.Name == itemType);
                        }

                        // Add the child properties
                        AddGroupChildProperties(type, defaultValue, propertyName, choiceList, rangevalue, ruletype, hidden, readOnly, order, typeDefinitionValue, conProperty);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The method to Read the driver xml and customize for the equipments
        /// </summary>
        /// <param name="element">the Driver node</param>
        /// <param name="moduleName">the module name</param>
        /// <param name="typeDefinitions">the type defintions</param>
        /// <returns>the driver node dictionary</returns>
        private static IList<IDictionary<string, object>> GetEquipments(XElement element, string moduleName, TypeDefinitions typeDefinitions)
        {
            List<IDictionary<string, object>> equipments = new List<IDictionary<string, object>>();

            foreach (XElement equipment in element.Elements("Equipment"))
            {
                Dictionary<string, object> equipmentInfo = new Dictionary<string, object>();
                equipmentInfo[DriverElementAtt.Type] = equipment.Element(XmlConditionNames.PropertyInfo).Elements("Property").First(x => x.Attribute(XmlConditionNames.Name).Value == "InternalName").Element("Default").Value;
                equipmentInfo[DriverElementAtt.DisplayName] = equipment.Element(XmlConditionNames.Information).Elements("Property").First(x => x.Attribute("ID").Value == "DisplayName").Value;

                IList<object> properties = GetSpecificProperties(equipment, moduleName, typeDefinitions);

                equipmentInfo.Add(XmlPropertyInfo.Properties, properties);
                equipmentInfo.Add(XmlPropertyInfo.Conditions, GetConditionParticipantPath(equipment));

                equipments.Add(equipmentInfo);
            }

            return equipments;
        }

        /// <summary>
        /// Method to Get generalized Property of Last Node
        /// </summary>
        /// <param name="props">List of Dictionary</param>
        /// <returns>Dictionary</returns>
        private static Dictionary<string, object> GetLastPropertyNode(IList<object> props)
        {
            // When the last entry is a Struct (group), the XPath or base type is meant for the
            // last child added to the current group rather than for the group itself.
            Dictionary<string, object> propertyValue = props?.LastOrDefault() as Dictionary<string, object>;
            if (propertyValue != null && propertyValue[DriverElementAtt.Type].ToString() == XmlPropertyTypes.Struct)
            {
                propertyValue = XmlEquipmentGroupInfo.ChildItems.LastOrDefault() as Dictionary<string, object>;
            }

            return propertyValue;
        }

        /// <summary>
        /// The method to Get generalized Property of last node
        /// </summary>
        /// <param name="props">the props</param>
        /// <returns>the dictionary</returns>
        private static Dictionary<string, object> GetLastPropertyNode(IList<IDictionary<string, object>> props)
        {
            Dictionary<string, object> propertyValue = props?.LastOrDefault() as Dictionary<string, object>;
            if (propertyValue != null && propertyValue[DriverElementAtt.Type].ToString() == XmlPropertyTypes.Struct)
            {
                propertyValue = XmlEquipmentGroupInfo.ChildItems.LastOrDefault() as Dictionary<string, object>;
            }

            return propertyValue;
        }

        /// <summary>
        /// Method to get the Link interfaces
        /// </summary>
        /// <param name="seriesNode">The xml node</param>
        /// <returns>the link interface</returns>
        private static string GetLinkInterfaces(XPathNavigator seriesNode)
        {
            XPathNavigator node = seriesNode.SelectSingleNode(@"Info/LinkInterfaces");
            return node?.Value;
        }

        /// <summary>
        /// Method to get the matching property
        /// </summary>
        /// <param name="condition">the condition</param>
        /// <param name="properties">the properties</param>
        /// <returns>the property</returns>
        private static Dictionary<string, object> GetMatchingProperty(XElement condition, IEnumerable<Dictionary<string, object>> properties)
        {
            if (properties == null)
            {
                return null;
            }

            // LastOrDefault together with a case-insensitive name match means the most recently
            // added property with the owner's name is used.
            return properties.LastOrDefault(x => x[DriverElementAtt.Name].ToString().Equals(condition.Parent.Attribute(XmlConditionNames.Name).Value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The method to get parent xpath value
        /// </summary>
        /// <param name="props">the properties</param>
        /// <param name="condition">the conditions</param>
        /// <returns>the xpath value</returns>
        private static string GetParentXpathValue(List<object> props, XElement condition)
        {
            // The nearest owner of the condition is searched first among the top-level properties
            // and then inside the Struct group values. Its stored XPath becomes the parent for the
            // new path.
            IEnumerable<Dictionary<string, object>> properties = props.OfType<Dictionary<string, object>>();

            Dictionary<string, object> matchingProperty = GetMatchingProperty(condition, properties);

            if (matchingProperty == null)
            {
                var subProperties = properties.Where(x => x[DriverElementAtt.Type].ToString().Equals(XmlPropertyTypes.Struct, StringComparison.OrdinalIgnoreCase));
                foreach (var subProperty in subProperties)
                {
                    var structProperties = subProperty[DriverElementAtt.Value] as IList<Dictionary<string, object>>;
                    matchingProperty = GetMatchingProperty(condition, structProperties);
                    if (matchingProperty != null)
                    {
                        break;
                    }
                }
            }

            if (matchingProperty != null && matchingProperty.TryGetValue(XmlXpathName.XPathValue, out object xpathValue))
            {
                return xpathValue.ToString();
            }

            // If no owner carries an XPathValue, the static parent path from the last top-level
            // property is used instead.
            return ParentXpathValue;
        }

        /// <summary>
        /// The method to get the primitive type
        /// </summary>
        /// <param name="fieldType">the field type</param>
        /// <returns>the prim type</returns>
        private static string GetPrimitiveType(string fieldType)
        {
            switch (fieldType)
            {
                case XmlPropertyTypes.Boolean:
                case XmlPropertyTypes.Check:
                    {
                        return XmlPropertyTypes.Bool;
                    }

                case XmlPropertyTypes.Integer:
                case XmlPropertyTypes.UpDown:
                    {
                        return XmlPropertyTypes.Int;
                    }

                case XmlPropertyTypes.Choice:
                    {
                        return XmlPropertyTypes.Enum;
                    }

                default:
                    {
                        return XmlPropertyTypes.String;
                    }
            }
        }

        /// <summary>
        /// Method to Get the Xml proerty
        /// </summary>
        /// <param name="typeDefinition">the type definition</param>
        /// <param name="field">the field</param>
        /// <returns>the xml property</returns>
        private static XmlProperty GetProperty(TypeDefinition typeDefinition, XmlField field)
        {
            XmlProperty property = null;
            // The last match wins, and nested matches inside conditions are found only one level
            // deep.
            foreach (XmlProperty prop in typeDefinition.PropertyInfo.Property)
            {
                if (prop.Name == field.Name)
                {
                    property = prop;
                }
                else
                {
                    foreach (XmlProperty childProperty in prop.Condition.SelectMany(p => p.Property))
                    {
                        if (childProperty.Name == field.Name)
                        {
                            property = childProperty;
                        }
                    }
                }
            }

            return property;
        }

        /// <summary>
        /// Method to get the Property Fields and PRoperty field
        /// </summary>
        /// <param name="uiLayout">the Ui Layout</param>
        /// <param name="uiPath">the ui path</param>
        /// <param name="propName">the Property Name</param>
        /// <param name="fields">the Ui layout Fields</param>
        /// <param name="propertyField">The Ui Layout Field</param>
        private static void GetPropertyFeildValues(XElement uiLayout, XAttribute uiPath, string propName, out XElement fields, out XElement propertyField)
        {
            if (uiPath.Value.Contains("."))
            {
                string[] paths = uiPath.Value.Split('.');
                fields = uiLayout.XPathSelectElements($@".//{XmlConditionNames.Groups}/{XmlConditionNames.Group}[@{XmlConditionNames.Name}=""{paths[0]}""]/{XmlConditionNames.Fields}").FirstOrDefault();
            }
            else
            {
                fields = uiLayout.Element(XmlConditionNames.Fields);
            }

            propertyField = fields?.XPathSelectElements($"{XmlConditionNames.Field}[@{XmlConditionNames.Name}=\"{propName}\"]").FirstOrDefault();
        }

        /// <summary>
        /// The method to get the property object
        /// </summary>
        /// <param name="propName">the property name</param>
        /// <param name="defaultValue">the default value</param>
        /// <param name="propType">the property type</param>
        /// <param name="choiceList">the combo box list</param>
        /// <returns>the property object</returns>
        private static IDictionary<string, object> GetPropertyObject(string propName, string defaultValue, string propType, List<EnumValueItem> choiceList)
        {
            switch (propType)
            {
                case XmlPropertyTypes.Boolean:
                case XmlPropertyTypes.Check:
                    {
                        bool valueData = GetBoolValue(defaultValue);
                        return new Dictionary<string, object>
                        {
                                { "Name", propName },
                                { "Type", XmlPropertyTypes.Bool },
                                { "Value", valueData }
                        };
                    }

                case XmlPropertyTypes.Integer:
                case XmlPropertyTypes.Hex:
                case XmlPropertyTypes.Oct:
                case XmlPropertyTypes.UpDown:
                    {
                        if (!int.TryParse(defaultValue, out int valueData))
                        {
                            valueData = 0;
                        }

                        var displayType = propType == XmlPropertyTypes.Integer || propType == XmlPropertyTypes.UpDown ? "Int" : propType;
                        return new Dictionary<string, object>
                        {
                                { "Name", propName },
                                { "Type", XmlPropertyTypes.Int },
                                { "DisplayType", displayType },
                                { "Value", valueData }
                        };
                    }

                case XmlPropertyTypes.Choice:
                    {
                        return new Dictionary<string, object>
                        {
                                { "Name", propName },
                                { "Type", XmlPropertyTypes.Enum },
                                { "Value", choiceList }
                        };
                    }

                default:
                    {
                        return new Dictionary<string, object>
                        {
                                { "Name", propName },
                                { "Type", XmlPropertyTypes.String },
                                { "Value", defaultValue }
                        };
                    }
            }
        }

        /// <summary>
        /// The method to get the property value
        /// </summary>
        /// <param name="propertyDataGetter">the property data getter</param>
        /// <param name="prop">the property</param>
        /// <param name="choiceRuleitem">the rule item</param>
        /// <param name="uiLayout">the ui layout</param>
        /// <returns>the propert value</returns>
        private static string GetPropertyValue(Func<string, object> propertyDataGetter, XElement prop, XElement choiceRuleitem, XElement uiLayout)
        {
            string ruleType = choiceRuleitem?.Attribute(XmlConditionNames.Type)?.Value;
            XElement ruleChoice = ruleType == rule_Type.Choice ? choiceRuleitem : null;
            bool IsEnumProp = ruleChoice != null && IsEnumProperty(prop, uiLayout);
            object data = propertyDataGetter.Invoke(prop.Attribute(XmlConditionNames.Name)?.Value);
            // A null value from the getter, or an enum property under a Choice rule, falls back to
            // the XML Default. Otherwise the current value is used, checked against the rule
            // range.
            string defaultValue = data == null || IsEnumProp
            ? (prop.Element(XmlConditionNames.Default) != null ? prop.Element(XmlConditionNames.Default)?.Value : string.Empty)
            : CheckRangeValues(prop, choiceRuleitem, ConvertData(data));

            return defaultValue;
        }

        /// <summary>
        /// The method to Get the rule
        /// </summary>
        /// <param name="equipmentElement">the equipment element</param>
        /// <param name="ruleType">the rule type</param>
        /// <param name="rule">the string rule</param>
        /// <param name="fieldName">the field name</param>
        private static void GetRule(XElement equipmentElement, ref string ruleType, ref string rule, string fieldName)
        {
            XElement propertyElement = equipmentElement?.Elements(XmlConditionNames.PropertyInfo)?.Elements(XmlConditionNames.Property)?.FirstOrDefault(element => element.Attribute(XmlConditionNames.Name)?.Value == fieldName);
            if (propertyElement != null)
            {
                XElement ruleElement = propertyElement.Element(XmlConditionNames.Rule);
                rule = ruleElement?.Value;
                ruleType = ruleElement?.Attribute(XmlConditionNames.Type)?.Value;
            }
        }

        /// <summary>
        /// The Method to get the properties value based on the type like serial type.
        /// </summary>
        /// <param name="information">The information content</param>
        /// <param name="choiceList">choice List</param>
        /// <param name="defaultValue">the Default value</param>
        /// <param name="propType">The Port Type</param>
        /// <param name="sioDefaultValue">The Sio Default value</param>
        /// <param name="serialPowerItems">The Serial type items</param>
        private static void GetSpecialTypeItems(XElement information, List<EnumValueItem> choiceList, ref string defaultValue, string propType, string sioDefaultValue, string serialPowerItems)
        {
            XElement elements = information.Element(COMPort);

            switch (propType)
            {
                case DriverProperties.SerialType:
                    {
                        // Selecting the port type
                        XElement portType = elements.Element(DriverExNames.InterfaceList);
                        // The choice index is the item's position in InterfaceList, and a default
                        // matching an interface Type is replaced by that position. For example, a
                        // default of the second interface's type becomes "1".
                        int index = 0;
                        foreach (XElement sType in portType.Elements())
                        {
                            string value = sType.Attribute(DriverExNames.Type).Value;
                            if (defaultValue == value)
                            {
                                defaultValue = index.ToString(CultureInfo.InvariantCulture);
                            }

                            string localisedKey = sType.Element(XmlConditionNames.Identity).Element(Default.String).Attribute("StringID").Value;
                            EnumValueItem item = new EnumValueItem(index++, value, localisedKey, xmlDirectoryPath);
                            choiceList.Add(item);
                        }

                        break;
                    }

                case DriverProperties.SerialSpeed:
                    {
                        // This is driver specific attribute
                        string[] availableSpeed = elements.Element(DriverExNames.Speed).Value.Split('|');
                        if (availableSpeed != null)
                        {
                            int choiceIndex = 0;
                            foreach (string baud in availableSpeed)
                            {
                                if (defaultValue == baud)
                                {
                                    defaultValue = choiceIndex.ToString(CultureInfo.InvariantCulture);
                                }

                                EnumValueItem item = new EnumValueItem(choiceIndex++, baud);
                                choiceList.Add(item);
                            }
                        }

                        break;
                    }

                case DriverProperties.SerialFlow:
                    {
                        foreach (XElement sType in elements.Element(DriverExNames.InterfaceList).Elements())
                        {
                            // Flow and power choices depend on the SioType default, read earlier
                            // in the same PropertyInfo pass. The SioType property must therefore
                            // come before Flow and power in the XML.
                            if (sType.Attribute(DriverExNames.Type).Value == sioDefaultValue)
                            {
                                string[] flowValues = sType.Element(XmlConditionNames.Flow).Value.Split('|');
                                if (flowValues != null)
                                {
                                    int choiceIndex = 0;
                                    foreach (string flow in flowValues)
                                    {
                                        if (defaultValue == flow)
                                        {
                                            defaultValue = choiceIndex.ToString(CultureInfo.InvariantCulture);
                                        }

                                        EnumValueItem item = new EnumValueItem(choiceIndex++, flow);
                                        choiceList.Add(item);
                                    }
                                }
                            }
                        }

                        break;
                    }

                case DriverProperties.SerialPower:
                    {
                        foreach (XElement sType in elements.Element(DriverExNames.InterfaceList).Elements())
                        {
                            if (sType.Attribute(DriverExNames.Type).Value == sioDefaultValue)
                            {
                                string power = sType.Element(XmlConditionNames.SupportsPower).Value;
                                if (power == "false")
                                {
                                    EnumValueItem item = new EnumValueItem(0, "None");
                                    choiceList.Add(item);
                                }
                                else if (power == "true")
                                {
                                    // Power choices come from the UI field's identity string split
                                    // on '/', and they are offered only when the selected
                                    // interface has SupportsPower "true".
                                    string[] serialPower = serialPowerItems.Split('/');
                                    int choiceIndex = 0;
                                    foreach (string values in serialPower)
                                    {
                                        EnumValueItem item = new EnumValueItem(choiceIndex++, values);
                                        choiceList.Add(item);
                                    }
                                }
                            }
                        }

                        break;
                    }
            }

            // The result is always a number as text: a default that was not converted, or does not
            // parse, becomes "0".
            int def = 0;
            int.TryParse(defaultValue, out def);
            defaultValue = def.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This method is used to  read equipment specific properties from the Driver.xml and Store all the properties in a List.
        /// </summary>
        /// <param name="element">the current node</param>
        /// <param name="moduleName">the driver name</param>
        /// <param name="typeDefinitions">the type definition object</param>
        /// <returns>the properties</returns>
        private static IList<object> GetSpecificProperties(XElement element, string moduleName, TypeDefinitions typeDefinitions)
        {
            List<object> props = new List<object>();
            string elementName = element.Name.ToString();
            XElement propertyElement = element.Element(XmlConditionNames.PropertyInfo);

            // This array is used to keep the track of group properties
            List<string> groupNameList = new List<string>();
            List<object> childItems = new List<object>();
            string sioDefaultValue = string.Empty;

            // The static directory is used by serial type choices to resolve localized text, so it
            // must be set before any property of this module is read.
            xmlDirectoryPath = GetXmlDirectory(moduleName);

            // Storing the child items in a list for specific groups
            XmlStringSettingsInfo.ChildItems = new ObservableCollection<object>();
            foreach (XElement property in propertyElement.Elements("Property"))
            {
                sioDefaultValue = AddPropertyAndConditions(element, typeDefinitions, property, sioDefaultValue, elementName, props, groupNameList, ref childItems);
            }

            OrderProperties(props);

            return props;
        }

        /// <summary>
        /// Method to Get the Spread Sheet Data
        /// </summary>
        /// <param name="typeDefinition">the type definition</param>
        /// <param name="list">the List</param>
        /// <returns>list of data</returns>
        private static List<object> GetSpreadsheetData(TypeDefinition typeDefinition, List<List<XmlProperty>> list)
        {
            List<object> defaultStructList = new List<object>();

            // initialize the first element
            int orderVal = 1;

            // Each Defaults row becomes one struct named "Default1", "Default2" and so on, with
            // Order 1, 2 and so on. No Defaults element means an empty list.
            foreach (var properties in list)
            {
                List<object> dimensionList = new List<object>();
                // Each row holds every UI field in layout order. A field missing from the row gets
                // a null value.
                foreach (XmlField field in typeDefinition.UILayout.Fields.Field)
                {
                    var prop = properties.FirstOrDefault(p => p.Name == field.Name);
                    var defProperty = GetProperty(typeDefinition, field);
                    var propType = GetPrimitiveType(field.Type);

                    var propertyObject = new Dictionary<string, object>
                    {
                         { "Name", field.Name },
                         { "Type", propType }
                    };

                    propertyObject.Add("Value", prop?.Value);
                    propertyObject.Add("Rule", defProperty?.Rule?.Text);
                    propertyObject.Add("RuleType", defProperty?.Rule?.Type);
                    propertyObject.Add("ReadOnly", false);
                    propertyObject.Add("Hidden", false);
                    propertyObject.Add("Order", field.Order);
                    propertyObject.Add("XPathValue", string.Empty);
                    propertyObject.Add("BaseType", defProperty?.Type);

                    if (propType == "Enum")
                    {
                        propertyObject["Value"] = CreateEnumData(prop, field);
                    }

                    dimensionList.Add(propertyObject);
                }

                var defaultStructure = new Dictionary<string, object>
                {
                    { "Name", "Default" + orderVal },
                    { "Type", XmlPropertyTypes.Struct },
                    { "Value", dimensionList },
                    { "Rule", null },
                    { "RuleType", null },
                    { "ReadOnly", false },
                    { "Hidden", false },
                    { "Order", orderVal },
                    { "XPathValue", string.Empty }
                };

                defaultStructList.Add(defaultStructure);
                orderVal = orderVal + 1;
            }

            return defaultStructList;
        }

        /// <summary>
        /// The method to get the Supported ports
        /// </summary>
        /// <param name="seriesNode">the xml node</param>
        /// <returns>the supported ports</returns>
        private static int GetSuppotedPorts(XPathNavigator seriesNode)
        {
            int ret = 0;

            XPathNavigator node = seriesNode.SelectSingleNode(@"Modules/Module/Ports");
            if (node == null)
            {
                return ret;
            }

            foreach (XPathNavigator mode in node.SelectChildren(XPathNodeType.Element))
            {
                switch (mode.Name)
                {
                    // The port kinds are combined as flags. For example, COMPort plus Ethernet
                    // sets both the Serial and Ethernet bits.
                    case "COMPort":
                        ret = ret | (int)PortType.COM;
                        break;
                    case "Ethernet":
                        ret = ret | (int)PortType.Ethernet;
                        break;
                    case "USBPort":
                        ret = ret | (int)PortType.USB;
                        break;
                    case "Profibus":
                        ret = ret | (int)PortType.Profibus;
                        break;
                    case "CanOpen":
                    // CanOpen and SupportsCopla set the same COPLA flag.
                    case "SupportsCopla":
                        ret = ret | (int)PortType.CanOpen;
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Metoh to Get the Type Definition
        /// </summary>
        /// <param name="typeDefinitions">the type definitions</param>
        /// <param name="property">the property</param>
        /// <param name="typeDefinition">the type definition</param>
        /// <returns>the tpe definition</returns>
        private static TypeDefinition GetTypeDefinition(TypeDefinitions typeDefinitions, XElement property, TypeDefinition typeDefinition)
        {
            if (typeDefinitions != null)
            {
                string propertyName = property?.Attribute("Name")?.Value;
                typeDefinition = typeDefinitions.TypeDefinition?.FirstOrDefault(td => td.Name == propertyName);
            }

            return typeDefinition;
        }

        /// <summary>
        /// The method used to Parse the Uipath attributes and get the dynmic property type based on the value
        /// </summary>
        /// <param name="element">The current xml element</param>
        /// <param name="propName">the current property name</param>
        /// <param name="conditionalDefaultValue">the default value</param>
        /// <param name="conditionalUiPath">the ui path</param>
        /// <param name="conditionalType">the type of the property</param>
        /// <param name="conditionName">the name of the condition</param>
        /// <param name="choiceList">the comboboxitem list</param>
        private static void GetUiPathSpecificPropertyType(XElement element, ref string propName, ref string conditionalDefaultValue, XAttribute conditionalUiPath, ref string conditionalType, ref string conditionName, List<EnumValueItem> choiceList)
        {
            if (conditionalUiPath != null)
            {
                XElement information = element.Element(XmlConditionNames.Information);
                XElement fields = element.Element(XmlConditionNames.UILayout)?.Element(XmlConditionNames.Fields);
                string conditionalRange = string.Empty;

                GetDriverProperties(fields, choiceList, ref propName, ref conditionName, ref conditionalType, information, ref conditionalDefaultValue, conditionalRange);
            }
        }

        /// <summary>
        /// Method to get the Xml directory
        /// </summary>
        /// <param name="moduleName">The module name</param>
        /// <returns>the Xml directory</returns>
        private static string GetXmlDirectory(string moduleName)
        {
            if (string.IsNullOrEmpty(moduleName))
            {
                return string.Empty;
            }

            string fileLocation = @"BelleroData\IOManager\Drivers\";
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileLocation + moduleName);
        }

        /// <summary>
        /// The method to get the Xpaht name
        /// </summary>
        /// <param name="xpathValue">the x path value</param>
        /// <returns>the xpath name</returns>
        private static string GetXpathName(string xpathValue)
        {
            string identityName = string.Empty;

            if (!string.IsNullOrEmpty(xpathValue))
            {
                string[] subVal = xpathValue.Split('/');
                if (subVal != null && subVal.Length > 0)
                {
                    // Takes the last step of the path and returns the text between its first pair
                    // of quotes. For example ".../Property[@Name=\"Baud\"]" gives "Baud". A last
                    // step without quotes makes the index [1] throw.
                    identityName = subVal[subVal.Length - 1]?.Split('"')[1];
                }
            }

            return identityName;
        }

        /// <summary>
        /// The method to check if the base type is present
        /// </summary>
        /// <param name="property">the property</param>
        /// <returns>true if base type is there</returns>
        private static bool IsBaseTypeExist(Dictionary<string, object> property)
        {
            if (!property.ContainsKey("BaseType"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Thr method to check if the conditions are matched
        /// </summary>
        /// <param name="condtions">the conditions</param>
        /// <param name="data">the data</param>
        /// <returns>true if matched</returns>
        private static bool IsConditionMatched(XElement condtions, object data)
        {
            string conditionOperator = condtions.Attribute(XmlConditionNames.Operator).Value;
            string conditionValue = condtions.Attribute(XmlConditionNames.Value).Value;
            string propertyValue = ConvertData(data);

            bool isMatched = false;

            // An unknown operator never matches, so its condition is silently skipped.
            switch (conditionOperator)
            {
                case "Equal":
                    {
                        isMatched = conditionValue == propertyValue;
                        break;
                    }

                case "NotEqual":
                    {
                        isMatched = conditionValue != propertyValue;
                        break;
                    }

                case "Set":
                    {
                        // "Set" takes a comma-separated list. The comparison is exact and
                        // case-sensitive, so "1, 2" would not match "2" because of the space.
                        isMatched = conditionValue.Split(',').Contains(propertyValue);
                        break;
                    }
            }

            return isMatched;
        }

        /// <summary>
        /// The method to check if the property is an enum
        /// </summary>
        /// <param name="prop">the property being xml node</param>
        /// <param name="uilayout">the ui layout node</param>
        /// <returns>true if enum</returns>
        private static bool IsEnumProperty(XElement prop, XElement uilayout)
        {
            if (prop == null || uilayout == null)
            {
                return false;
            }

            string propName = prop.Attribute(XmlConditionNames.Name)?.Value;
            XAttribute propUIPath = prop.Attribute(XmlConditionNames.UIPath);
            if (propName == null || propUIPath == null)
            {
                return false;
            }

            GetPropertyFeildValues(uilayout, propUIPath, propName, out XElement fields, out XElement propertyField);
            if (propertyField == null)
            {
                return false;
            }

            return propertyField.Attribute(XmlConditionNames.Type)?.Value == rule_Type.Choice;
        }

        /// <summary>
        /// Method to Null Check For Props
        /// </summary>
        /// <param name="propName">Name of Property</param>
        /// <param name="propType">Property Type</param>
        /// <param name="conditionalType">Conditional Type</param>
        /// <param name="conditionName">Condition name</param>
        private static void NullCheckForPropertType(string propName, string propType, ref string conditionalType, ref string conditionName)
        {
            if (string.IsNullOrEmpty(conditionalType))
            {
                conditionalType = propType;
            }

            if (string.IsNullOrEmpty(conditionName))
            {
                conditionName = propName;
            }
        }

        /// <summary>
        /// The method to order the properties
        /// </summary>
        /// <param name="props">the properties</param>
        private static void OrderProperties(List<object> props)
        {
            if (props != null)
            {
                for (int i = 0; i < props.Count; i++)
                {
                    if (props[i] is Dictionary<string, object> propertyNode)
                    {
                        if (propertyNode["Type"]?.ToString()?.ToUpperInvariant() == "STRUCT")
                        {
                            object structValue = propertyNode["Value"];

                            var valueList = new List<object>();

                            Dictionary<int, object> ordervalueList = new Dictionary<int, object>();

                            if (structValue is List<object> childProperties)
                            {
                                for (int j = 0; j < childProperties.Count; j++)
                                {
                                    if (childProperties[j] is Dictionary<string, object> childNode)
                                    {
                                        int.TryParse(childNode["Order"]?.ToString(), out int order);
                                        if (!ordervalueList.ContainsKey(order))
                                        {
                                            ordervalueList.Add(order, childNode);
                                        }
                                    }
                                }

                                foreach (var child in ordervalueList.OrderBy(key => key.Key).ToList())
                                {
                                    valueList.Add(child.Value);
                                }

                                propertyNode["Value"] = valueList;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses a generic property node
        /// </summary>
        /// <param name="property">Property to be Add</param>
        /// <returns>The Parsed Property</returns>
        private static XmlProperty ParseProperty(XElement property)
        {
            XmlProperty parsedProperty = new XmlProperty()
            {
                Condition = new List<XmlCondition>()
            };

            string name = property.Attribute("Name")?.Value;
            string uiPath = property.Attribute("UIPath")?.Value;
            string type = property.Attribute("Type")?.Value;
            string propValue = property.Attribute("Value")?.Value;

            parsedProperty.Name = name;
            parsedProperty.UiPath = uiPath;
            parsedProperty.Type = type;
            parsedProperty.Value = propValue;

            var def = property.Element("Default")?.Value;
            parsedProperty.Default = def;

            var rule = property.Element("Rule");
            var ruleType = rule?.Attribute("Type")?.Value;
            var ruleText = rule?.Value;
            parsedProperty.Rule = new Rule()
            {
                Text = ruleText,
                Type = ruleType
            };

            // Check for Condition Property
            var conditionSubElements = property.Elements().Where(e => e.Name == "Condition");
            // Where never returns null, so each condition's child elements are always parsed
            // recursively as properties.
            if (conditionSubElements != null)
            {
                foreach (var conditionSubElement in conditionSubElements)
                {
                    // Update Local Condition and append to condition list
                    var conditionOperator = conditionSubElement?.Attribute("Operator")?.Value;
                    var conditionValue = conditionSubElement?.Attribute("Value")?.Value;
                    XmlCondition conditionValueCheck = new XmlCondition()
                    {
                        Value = conditionValue,
                        Operator = conditionOperator
                    };

                    var properties = conditionSubElement.Elements();
                    if (properties != null)
                    {
                        conditionValueCheck.Property = new List<XmlProperty>();
                        foreach (var subProp in properties)
                        {
                            conditionValueCheck.Property.Add(ParseProperty(subProp)); // Parse Conditional Properties as well
                        }
                    }

                    // Add Local Condition to Condition List
                    parsedProperty.Condition.Add(conditionValueCheck);
                }
            }

            return parsedProperty;
        }

        /// <summary>
        /// The method that does one level of language conversion, from a StringResource file built by LanguageParser,
        /// using the given dictionary of language info
        /// </summary>
        /// <param name="xe">The xelement so far</param>
        /// <param name="langInfo">the language information</param>
        private static void Process1NodeLang(XElement xe, Dictionary<string, string> langInfo)
        {
            XAttribute xa = xe.Attribute("StringID");
            if (!string.IsNullOrEmpty(xa?.Value))
            {
                if (langInfo.TryGetValue(xa.Value, out string newLangStr))
                {
                    // Setting Value replaces all children of the element with the translated text.
                    // The attribute is removed whether or not a translation was found.
                    xe.Value = newLangStr;
                }

                xa.Remove();
            }

            foreach (XElement child in xe.Descendants())
            {
                Process1NodeLang(child, langInfo);
            }
        }

        /// <summary>
        /// The method to evalute the property condition
        /// </summary>
        /// <param name="condition">the condition</param>
        /// <param name="propertyValue">the peroperty value</param>
        /// <returns>true if the property is evaluated</returns>
        private static bool PropertconditionEvaluation(XElement condition, string propertyValue)
        {
            // This evaluation is a case-insensitive equality against the condition Value. It
            // ignores the Operator attribute that IsConditionMatched honours.
            return string.Equals(propertyValue, condition?.Attribute(XmlConditionNames.Value)?.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// the method to check the proeprty
        /// </summary>
        /// <param name="props">the props</param>
        /// <param name="isConditionSatisfied">the condition to be satisfied</param>
        /// <param name="propName">the property name</param>
        /// <param name="propType">the property type</param>
        /// <param name="conditionalDefaultValue">the default condition value</param>
        /// <param name="conditionalType">the condition type</param>
        /// <param name="conditionName">the condition name</param>
        private static void PropertyCheck(ref List<object> props, bool isConditionSatisfied, string propName, string propType, string conditionalDefaultValue, ref string conditionalType, ref string conditionName)
        {
            // Checking for any null for conditionaltypes and condition Name
            NullCheckForPropertType(propName, propType, ref conditionalType, ref conditionName);

            // Method to Remove Property based if in the List
            if (isConditionSatisfied)
            {
                RemoveDriverPropertyFromList(conditionalDefaultValue, conditionName, ref props);
            }
        }

        /// <summary>
        /// The method to return the x paht value
        /// </summary>
        /// <param name="parentNode">the node</param>
        /// <returns>the x path </returns>
        private static string PropertyXpathValue(XElement parentNode)
        {
            string xpathName = string.Empty;
            if (parentNode != null && parentNode.Name.ToString() == XmlXpathName.Property)
            {
                string name = parentNode.Attribute(XmlConditionNames.Name).Value;
                xpathName = $"{XmlXpathName.Property}[@{XmlXpathName.Name} =\"{name}\"]/";
            }

            return xpathName;
        }

        /// <summary>
        /// Method to Read Default Values
        /// </summary>
        /// <param name="property">the xml property</param>
        /// <returns>default values</returns>
        private static List<List<XmlProperty>> ReadDefaultValues(XElement property)
        {
            List<List<XmlProperty>> dimensionList = new List<List<XmlProperty>>();
            var dimensions = property.Element("Defaults")?.Elements();
            if (dimensions != null)
            {
                foreach (XElement dimension in dimensions)
                {
                    List<XmlProperty> defaultValues = new List<XmlProperty>();
                    foreach (XElement valueProperty in dimension.Elements())
                    {
                        defaultValues.Add(ParseProperty(valueProperty));
                    }

                    dimensionList.Add(defaultValues);
                }
            }

            return dimensionList;
        }

        /// <summary>
        /// Reads Types definition and creates one property info element
        /// </summary>
        /// <param name="typeDefinitionObj">Type definition object</param>
        /// <param name="propertyInfo">Property information</param>
        private static void ReadPropertyInfoForTypeDefinition(ref TypeDefinition typeDefinitionObj, XElement propertyInfo)
        {
            typeDefinitionObj.PropertyInfo = new XmlPropertyInfo()
            {
                Property = new List<XmlProperty>()
            };

            var properties = propertyInfo?.Elements();
            if (properties == null)
            {
                return;
            }

            foreach (XElement property in properties)
            {
                typeDefinitionObj.PropertyInfo.Property.Add(ParseProperty(property));
            }
        }

        /// <summary>
        /// Read the type definitions fields
        /// </summary>
        /// <param name="fields">the feilds</param>
        /// <param name="fieldsObj">the feild object</param>
        private static void ReadTypeDefinitionFields(XElement fields, ref Fields fieldsObj)
        {
            foreach (XElement field in fields.Elements())
            {
                XmlField fieldObj = new XmlField();
                string name = field.Attribute("Name")?.Value;
                string type = field.Attribute("Type")?.Value;
                string order = field.Attribute("Order")?.Value;
                fieldObj.Name = name;
                fieldObj.Type = type;
                fieldObj.Order = order;

                var identityNode = field.Element("Identity")?.Element("String");
                if (identityNode != null)
                {
                    var stringId = identityNode.Attribute("StringID")?.Value;
                    var identityValue = identityNode.Value;

                    fieldObj.Identity = new Identity()
                    {
                        String = new XmlString()
                        {
                            StringID = stringId,
                            Text = identityValue
                        }
                    };

                    var items = field.Element("Items")?.Elements();
                    if (items != null)
                    {
                        Items itemsObj = new Items()
                        {
                            Item = new List<Item>()
                        };

                        // Items without Identity/String are left out, which shifts the positional
                        // numbering used in CreateEnumData.
                        foreach (var item in items)
                        {
                            Item itemObj = new Item();
                            var itemValue = item?.Attribute("Value")?.Value;
                            var itemIdentity = item.Element("Identity")?.Element("String");
                            if (itemIdentity != null)
                            {
                                var itemStringId = itemIdentity.Attribute("StringID")?.Value;
                                var itemStringValue = itemIdentity.Value;
                                itemObj.Value = itemValue;
                                itemObj.Identity = new Identity()
                                {
                                    String = new XmlString()
                                    {
                                        StringID = itemStringId,
                                        Text = itemStringValue
                                    }
                                };

                                itemsObj.Item.Add(itemObj);
                            }
                        }

                        fieldObj.Items = itemsObj;
                    }

                    fieldsObj.Field.Add(fieldObj);
                }
            }
        }

        /// <summary>
        /// Reads Types Definitions
        /// </summary>
        /// <param name="typeDefinitions">Type definitions to be read</param>
        /// <returns>The parsed type definition</returns>
        private static TypeDefinitions ReadTypeDefinitions(XElement typeDefinitions)
        {
            var definitions = typeDefinitions?.Elements();
            if (definitions == null)
            {
                return null;
            }

            TypeDefinitions typeDefinitionsObj = new TypeDefinitions()
            {
                TypeDefinition = new List<TypeDefinition>()
            };

            // Definitions without UILayout/Fields are read but not added to the list, so lookups
            // by name do not find them.
            foreach (XElement definition in definitions)
            {
                TypeDefinition typeDefinitionObj = new TypeDefinition();
                UiLayout uiLayoutObj = new UiLayout();
                string definitionName = definition.Attribute("Name")?.Value;
                typeDefinitionObj.Name = definitionName;

                var uiLayout = definition.Element("UILayout");
                var propInfo = definition.Element("PropertyInfo");

                if (propInfo != null)
                {
                    ReadPropertyInfoForTypeDefinition(ref typeDefinitionObj, propInfo);
                }

                var fields = uiLayout?.Element("Fields");
                if (fields != null)
                {
                    Fields fieldsObj = new Fields()
                    {
                        Field = new List<XmlField>()
                    };

                    ReadTypeDefinitionFields(fields, ref fieldsObj);

                    uiLayoutObj.Fields = fieldsObj;
                    typeDefinitionObj.Name = definitionName;
                    typeDefinitionObj.UILayout = uiLayoutObj;

                    // Add TypeDefinition to list
                    typeDefinitionsObj.TypeDefinition.Add(typeDefinitionObj);
                }
            }

            return typeDefinitionsObj;
        }

        /// <summary>
        /// the method to do Recursive property condition
        /// </summary>
        /// <param name="element">the node</param>
        /// <param name="props">the properties</param>
        /// <param name="name">the name</param>
        /// <param name="conProperty">the condition property</param>
        /// <param name="conditionalDefaultValue">The default value for condition</param>
        private static void RecursivePropertyCondition(XElement element, List<object> props, string name, XElement conProperty, string conditionalDefaultValue)
        {
            IEnumerable<XElement> propertyCondition = conProperty.Elements(XmlConditionNames.Condition);
            string conditionDefaultValue = conProperty?.Element(DriverExNames.Default) == null ? string.Empty : conProperty?.Element(DriverExNames.Default)?.Value;

            if (propertyCondition != null && propertyCondition.Any())
            {
                foreach (XElement condition in propertyCondition)
                {
                    AddDriverSpecficConditionalProperty(element, conditionalDefaultValue, props, name, condition, conditionDefaultValue);
                }
            }
        }

        /// <summary>
        /// Method to create Recursive xpath
        /// </summary>
        /// <param name="prop">the node of the parent</param>
        /// <param name="newXpath">the new xpath</param>
        /// <param name="name">the name of the property</param>
        /// <returns>the xpath value</returns>
        private static string RecursiveXpath(XElement prop, string newXpath, string name)
        {
            XElement parentNode = prop?.Parent;

            // If the triggering property is never met, the relative steps gathered so far are
            // returned without any parent prefix.
            if (parentNode == null)
            {
                return newXpath;
            }

            // Walking stops at the ancestor Property whose name equals the triggering property,
            // and the collected steps are prefixed with the static parent path and "/".
            if (parentNode != null && parentNode.Name.ToString().Equals(DriverExNames.Property, StringComparison.OrdinalIgnoreCase) && parentNode.Attribute(XmlConditionNames.Name).Value.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return $"{ParentXpathValue}{"/"}{newXpath}";
            }

            string xpathForCondition = ConditionXpathValue(parentNode);
            string xpathForProperty = PropertyXpathValue(parentNode);
            // Steps are prepended while walking upwards, so the finished path reads from the
            // outermost element inward.
            newXpath = (string.IsNullOrEmpty(xpathForCondition) ? xpathForProperty : xpathForCondition) + newXpath;

            return RecursiveXpath(parentNode, newXpath, name);
        }

        /// <summary>
        /// The method to the properties based on the conditional values 
        /// </summary>
        /// <param name="conditionalDefaultValue">the default value</param>
        /// <param name="conditionName">the condition name</param>
        /// <param name="props">the properties</param>
        private static void RemoveDriverPropertyFromList(string conditionalDefaultValue, string conditionName, ref List<object> props)
        {
            object prop = null;

            if (props == null || !props.Any())
            {
                return;
            }

            foreach (object target in props)
            {
                // Only the first entry with the exact name (case-sensitive) is removed.
                if ((target as Dictionary<string, object>)[DriverElementAtt.Name].ToString() == conditionName)
                {
                    prop = target;
                    break;
                }
            }

            if (prop != null)
            {
                props.Remove(prop);
            }
        }

        /// <summary>
        /// the method to remove the properties for equipments for usb serial
        /// </summary>
        /// <param name="conditionalDefaultValue">the default value</param>
        /// <param name="conditionName">the condition name</param>
        private static void RemovePropertyFromList(string conditionalDefaultValue, string conditionName)
        {
            object prop = null;

            if (XmlEquipmentGroupInfo.ChildItems == null || !XmlEquipmentGroupInfo.ChildItems.Any())
            {
                return;
            }

            // added this change to avoid messing up with values which are null or having some other format
            foreach (object target in XmlEquipmentGroupInfo.ChildItems)
            {
                Dictionary<string, object> o = target as Dictionary<string, object>;
                // Entries that are not dictionaries are skipped rather than causing a cast
                // failure.
                if (o != null && o[DriverElementAtt.Name].ToString() == conditionName)
                {
                    prop = target;
                    break;
                }
            }

            if (prop != null)
            {
                XmlEquipmentGroupInfo.ChildItems.Remove(prop);
            }
        }

        /// <summary>
        /// The method to set the base type
        /// </summary>
        /// <param name="props">the list of properties</param>
        /// <param name="type">the type that needs to be set</param>
        private static void SetBaseType(List<object> props, string type)
        {
            // Base type is stamped on the most recently added entry only. Callers must call this
            // right after adding the property it belongs to.
            Dictionary<string, object> lastTypeObject = props?.LastOrDefault() as Dictionary<string, object>;
            Dictionary<string, object> typeObject = lastTypeObject;
            if (lastTypeObject != null && IsBaseTypeExist(typeObject))
            {
                typeObject.Add(DriverElementAtt.BaseType, type);
            }
        }

        /// <summary>
        /// The method to set the property Type
        /// </summary>
        /// <param name="propType">the property type is to be set</param>
        /// <param name="propName">the name of the property to be set</param>
        /// <param name="type">the string type</param>
        /// <param name="name">the string name</param>
        private static void SetPropertyType(ref string propType, ref string propName, string type, string name)
        {
            if (string.IsNullOrEmpty(propType))
            {
                propType = type;
            }

            if (string.IsNullOrEmpty(propName))
            {
                propName = name;
            }
        }

        /// <summary>
        /// The method to add the XPath condition List
        /// </summary>
        /// <param name="conProperty">the condtion property</param>
        /// <param name="parentXpath">the parent x path</param>
        /// <param name="isConditionSatisfied">the condition is satisfied</param>
        /// <param name="lastProperty">last proerty</param>
        private static void SetXpathForDriverConditionList(XElement conProperty, string parentXpath, bool isConditionSatisfied, Dictionary<string, object> lastProperty)
        {
            string xPathValue = string.Empty;
            if (!string.IsNullOrEmpty(parentXpath))
            {
                string propName = conProperty.Attribute(XmlConditionNames.Name).Value;
                string propXpathValue = string.Empty;

                // Unlike the property-list variant, no Condition step or separator is added here;
                // parentXpath is expected to end with "/" already, as RecursiveXpath builds it.
                propXpathValue = $"{XmlXpathName.Property}[@{XmlXpathName.Name}=\"{propName}\"]";
                xPathValue = $"{parentXpath}{propXpathValue}";
            }

            // Adding xpath for the last value
            if (lastProperty != null)
            {
                if (lastProperty.TryGetValue(XmlXpathName.XPathValue, out object xpathValue))
                {
                    if (isConditionSatisfied)
                    {
                        lastProperty[XmlXpathName.XPathValue] = xPathValue;
                        return;
                    }
                }
                else
                {
                    lastProperty.Add(XmlXpathName.XPathValue, xPathValue);
                }
            }
        }

        /// <summary>
        /// The method to crate the xpath for driver properties
        /// </summary>
        /// <param name="prop">the conditional prop</param>
        /// <param name="condition">the condition</param>
        /// <param name="xpathValue">the xpath value</param>
        /// <param name="affectedProperties">the affected properties</param>
        /// <param name="isConditionSatisfied">the conditions to be satisfied</param>
        private static void SetXpathForDriverProperty(XElement prop, XElement condition, string xpathValue, IList<IDictionary<string, object>> affectedProperties, bool isConditionSatisfied)
        {
            Dictionary<string, object> lastProperty = GetLastPropertyNode(affectedProperties);
            SetXpathForDriverConditionList(prop, xpathValue, isConditionSatisfied, lastProperty);
        }

        /// <summary>
        /// The method to SetX path for Driver properties list
        /// </summary>
        /// <param name="conProperty">the conditional property</param>
        /// <param name="condition">the condition</param>
        /// <param name="parentXpath">the paret x path</param>
        /// <param name="isConditionSatisfied">the condition to be satisfied</param>
        /// <param name="lastProperty">the last propert</param>
        private static void SetXpathForDriverPropertyList(XElement conProperty, XElement condition, string parentXpath, bool isConditionSatisfied, Dictionary<string, object> lastProperty)
        {
            string xPathValue = string.Empty;
            if (!string.IsNullOrEmpty(parentXpath))
            {
                string conditionValue = condition.Attribute(XmlConditionNames.Value).Value;
                string propName = conProperty.Attribute(XmlConditionNames.Name).Value;
                string propXpathValue = string.Empty;

                // Example: parent "PropertyInfo/Property[@Name=\"A\"]", condition value "1" and
                // property "B" give
                // "PropertyInfo/Property[@Name=\"A\"]/Condition[@Value=\"1\"]/Property[@Name=\"B\"]".
                propXpathValue = $"/{XmlXpathName.Condition}[@{XmlXpathName.Value}=\"{conditionValue}\"]/{XmlXpathName.Property}[@{XmlXpathName.Name}=\"{propName}\"]";
                xPathValue = $"{parentXpath}{propXpathValue}";
            }

            // Adding xpath for the last value
            if (lastProperty != null)
            {
                // An existing path is overwritten only when the condition is satisfied, so the
                // path of the currently active branch wins. Otherwise it is added only if the key
                // is missing.
                if (lastProperty.TryGetValue(XmlXpathName.XPathValue, out object xpathValue))
                {
                    if (isConditionSatisfied)
                    {
                        lastProperty[XmlXpathName.XPathValue] = xPathValue;
                        return;
                    }
                }
                else
                {
                    lastProperty.Add(XmlXpathName.XPathValue, xPathValue);
                }
            }
        }

        /// <summary>
        /// The method to Set X path for parent properties
        /// </summary>
        /// <param name="propertyName">the name of the property</param>
        /// <param name="props">the list of properties</param>
        private static void SetXpathForParentProperty(string propertyName, List<object> props)
        {
            // Side effect: the static parent path becomes this top-level property's path, and
            // later condition children build their paths from it.
            ParentXpathValue = string.Empty;
            ParentXpathValue = $"PropertyInfo/{XmlXpathName.Property}[@{XmlXpathName.Name}=\"{propertyName}\"]";

            Dictionary<string, object> lastProperty = GetLastPropertyNode(props);
            // An XPathValue already present on the last entry is kept, so the first path written
            // for it wins.
            if (lastProperty != null && !lastProperty.TryGetValue(XmlXpathName.XPathValue, out object xpath))
            {
                lastProperty.Add(XmlXpathName.XPathValue, ParentXpathValue);
            }
        }

        /// <summary>
        /// The method to create xpath for driver properties
        /// </summary>
        /// <param name="conProperty">the conditional poroperty</param>
        /// <param name="condition">the condition</param>
        /// <param name="parentXpath">the parent x path</param>
        /// <param name="props">the properties</param>
        /// <param name="isConditionSatisfied">the condition to be satisfied</param>
        private static void SetXpathForProperty(XElement conProperty, XElement condition, string parentXpath, List<object> props, bool isConditionSatisfied)
        {
            Dictionary<string, object> lastProperty = GetLastPropertyNode(props);
            SetXpathForDriverPropertyList(conProperty, condition, parentXpath, isConditionSatisfied, lastProperty);
        }

        /// <summary>
        /// The method to update the comboitem list
        /// </summary>
        /// <param name="choiceList">the choice list</param>
        /// <param name="childpropType">the child property type</param>
        /// <param name="field">the field</param>
        private static void UpdatechoiceList(ref List<EnumValueItem> choiceList, string childpropType, XElement field)
        {
            if (childpropType == "Choice")
            {
                foreach (XElement items in field.Element("Items").Elements("Item"))
                {
                    string value = items.Attribute("Value")?.Value;
                    int.TryParse(value, out int choiceValue);

                    XElement itemString = items.Element("Identity").Element(Default.String);
                    string localisedKey = itemString?.Attribute("StringID")?.Value;
                    if (itemString != null)
                    {
                        EnumValueItem item = new EnumValueItem(choiceValue, itemString.Value, localisedKey);
                        choiceList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// To convert XML content according to the language ext.
        /// Note that langExt is NOT an extension but the part between the base name and .xml, such as ".deLANG"
        /// Returns null once if such only once to avoid always going through the process even if there is no corresponding file.
        /// </summary>
        /// <param name="xContent">the content</param>
        /// <param name="fileBase">File path without .xml at the end</param>
        /// <param name="langExt">Extension for the languageextension</param>
        /// <returns>Xml to be returned</returns>
        private static string XDocLangConversion(string xContent, string fileBase, string langExt)
        {
            // read the source language file
            XPathDocument langDoc;
            try
            {
                // Any failure to open the language file, including a missing file, is treated as
                // "no translations". The content is then only stripped of its StringID attributes.
                langDoc = new XPathDocument(fileBase + langExt);
            }
            catch
            {
                langDoc = null;
            }

            return XDocLangConversion(xContent, langDoc);
        }

        /// <summary>
        /// To convert XML content according to the language in a new Dictionary, and construct a dyanmic XML.
        /// </summary>
        /// <param name="xContent">the content</param>
        /// <param name="langDoc">System.Xml.XPath.XPathDocument (loaded from a language file)</param>
        /// <returns>Xml to be returned</returns>
        private static string XDocLangConversion(string xContent, XPathDocument langDoc)
        {
            try
            {
                Dictionary<string, string> languageInfo = new Dictionary<string, string>();
                if (langDoc != null)
                {
                    string id;

                    foreach (XPathNavigator nav in langDoc.CreateNavigator().Select("/StringResource/String"))
                    {
                        // Only the first string for each ID is used.
                        id = nav.GetAttribute("ID", string.Empty);
                        // The first String with a given ID wins, and blank IDs are ignored, so
                        // duplicate IDs in a language file never throw.
                        if (!string.IsNullOrWhiteSpace(id) && !languageInfo.ContainsKey(id))
                        {
                            languageInfo.Add(id, nav.Value);
                        }
                    }
                }

                XDocument result = XDocument.Parse(xContent);
                // Descendants is walked here, and Process1NodeLang walks Descendants again, so
                // nested elements are visited more than once. After the first visit the StringID
                // attribute has been removed, so a repeat visit changes nothing.
                foreach (XElement xe in result.Descendants())
                {
                    Process1NodeLang(xe, languageInfo);
                }

                return result.ToString();
            }
            catch
            {
                // A parse failure of the content yields an empty string, which
                // XDocLangConversionNode maps to null.
                return string.Empty;
            }
        }

        /// <summary>
        /// Convert XPathNavigator according to the language
        /// </summary>
        /// <param name="xContent">navigator to be converted</param>
        /// <param name="fileBase">Full path including the file name and extensions before ".xml" </param>
        /// <param name="langExt">language extension, such as ".enLANG"</param>
        /// <returns>converted navigator</returns>
        private static XPathNavigator XDocLangConversionNode(XPathNavigator xContent, string fileBase, string langExt)
        {
            // A null result means "no translation available". XPathQuery turns that into an empty
            // string instead of failing.
            if (string.IsNullOrEmpty(fileBase) || string.IsNullOrEmpty(langExt))
            {
                return null;
            }

            // The node is serialised, translated as text and parsed again, so the navigator
            // returned is a detached copy rooted at the first element.
            string convertedXmlString = XDocLangConversion(xContent.OuterXml, fileBase, langExt);
            if (string.IsNullOrEmpty(convertedXmlString))
            {
                return null;
            }

            using (StringReader stringReader = new StringReader(convertedXmlString))
            {
                XPathDocument equipmentDoc = new XPathDocument(stringReader);
                XPathNavigator childNode = equipmentDoc.CreateNavigator();
                // The document navigator starts at the root node. Moving to the first element
                // child makes relative queries such as "Identity/DisplayName" resolve against the
                // model or series element.
                childNode.MoveToChild(XPathNodeType.Element);
                return childNode;
            }
        }

        /// <summary>
        /// A function to run XPath query
        /// </summary>
        /// <param name="root">navigator for search</param>
        /// <param name="query">query or command</param>
        /// <returns>search result</returns>
        private static string XPathQuery(XPathNavigator root, string query)
        {
            if (root == null)
            {
                return string.Empty;
            }

            // Queries can carry a prefix. "EXPRESSION:" evaluates an XPath expression and returns
            // its value as text, and "LIST:" wraps every matched node value in a List/Element XML
            // string.
            if (query.StartsWith(CmdExpression, StringComparison.Ordinal))
            {
                return root.Evaluate(query.Substring(CmdExpression.Length)).ToString();
            }

            if (query.StartsWith(CmdList, StringComparison.Ordinal))
            {
                query = query.Substring(CmdList.Length);
                XPathNodeIterator iter = root.Select(query);
                if (iter.Count > 0)
                {
                    return new XElement("List", iter.Cast<XPathNavigator>().Select(p => new XElement("Element", p.Value))).ToString();
                }

                return string.Empty;
            }

            XPathNavigator nav = root.SelectSingleNode(query);
            if (nav == null)
            {
                return string.Empty;
            }

            // Element matches are returned as their full markup, while attribute and text matches
            // are returned as plain values.
            if (nav.NodeType != XPathNodeType.Attribute && nav.NodeType != XPathNodeType.Text)
            {
                return nav.OuterXml;
            }

            return nav.Value;
        }

        [CoverageExclude]
        private class DriverSeriesInformation
        {
            public string EquipmentInternalName { get; set; }

            public string ModelName { get; set; }

            public string SeriesName { get; set; }
        }

        [CoverageExclude]
        private class PLCDeviceInformation
        {
            public PLCDeviceInformation()
            {
                this.PlcInfoList = new Dictionary<string, XPathNavigator>();
                this.FileNameBase = string.Empty;
            }

            internal string FileNameBase { get; set; }

            internal Dictionary<string, XPathNavigator> PlcInfoList { get; }

            internal XPathNavigator PlcNode { get; set; }

            public void AddEntry(string name, XPathNavigator node)
            {
                // First registration wins, and duplicate model names are ignored.
                if (this.PlcInfoList.ContainsKey(name))
                {
                    return;
                }

                this.PlcInfoList.Add(name, node);
            }
        }
    }
}
