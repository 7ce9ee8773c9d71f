/*
 * Turns driver, equipment and PLC catalog XML into dictionaries and lists of property descriptors.
 * CreateFile merges the per-directory driver configurations into one IODriverList file, grouped by
 * manufacturer and tagged with a version. IsValidVersion, BuildDriverList and
 * CreateDriverDictionary read that file back; CreateDriverDictionary runs GetSpecificProperties on
 * each driver and equipment. That method resolves each PropertyInfo entry against its UILayout
 * field and expands nested Condition elements into more descriptors.
 * GetConditionAffectedProperties re-evaluates conditions against live values, and
 * InitializePlcInfo must run before the PLC series, model and device queries because they read its
 * static caches. ParentXpathValue and XmlEquipmentGroupInfo are shared static state, so results
 * depend on the order of calls.
 */
using Bellero.ScriptServices.Services.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Bellero.Utilities
{
    [CoverageExclude]
    public static class XmlHelper
    {
        #region private constants...
        /// <summary>
        /// XPath relative to an Information element that selects the Property whose ID attribute is
        /// EnableStringEncoding. FindEnableStringEncodeProperty uses it to test whether the setting
        /// exists, and AddStringEncodingProperties uses it to read its true/false text.
        /// </summary>
        private const string Enablestringencodingpath = "Property[@ID=\"EnableStringEncoding\"]";
        private const string xmlfileextension = ".xml";
        /// <summary>
        /// Catalog file looked up in the folder passed to InitializePlcInfo; each PLCSeries entry
        /// in it names a separate series file in the same folder.
        /// </summary>
        private const string plcinfofilename = "PLCs.xml";
        /// <summary>
        /// XPathQuery strips this prefix and evaluates the rest as an XPath expression, returning
        /// the result's string form instead of a node.
        /// </summary>
        private const string cmdexpression = "EXPRESSION:";
        /// <summary>
        /// XPathQuery strips this prefix, selects every matching node and wraps their values as
        /// Element children of a List element.
        /// </summary>
        private const string cmdlist = "LIST:";
        /// <summary>
        /// Used both as a Ports child name in GetSuppotedPorts and as the Information child holding
        /// the serial InterfaceList and Speed data read by GetSpecialTypeItems and the SioType
        /// branch.
        /// </summary>
        private const string comport = "COMPort";
        private const string ethernet = "Ethernet";
        private const string usbport = "USBPort";
        private const string profibus = "Profibus";
        private const string canopen = "CanOpen";
        private const string supportscopla = "SupportsCopla";
        #endregion

        #region private class...
        /// <summary>
        /// Cache entry for one PLC series. PlcNode is the series node from the catalog, PlcInfoList
        /// maps each model name to its Series node in the series file, and FileNameBase is that
        /// file's path without "xml", used to find language files.
        /// </summary>
        [CoverageExclude]
        private class PLCDeviceInformation
        {
            public PLCDeviceInformation()
            {
                PlcInfoList = new Dictionary<string, XPathNavigator>();
                FileNameBase = string.Empty;
            }

            internal string FileNameBase { get; set; }

            internal Dictionary<string, XPathNavigator> PlcInfoList { get; }

            internal XPathNavigator PlcNode { get; set; }

            /// <summary>
            /// Keeps the first node stored for a model name and ignores later duplicates, where
            /// Dictionary.Add would throw instead.
            /// </summary>
            public void AddEntry(string name, XPathNavigator node)
            {
                if (PlcInfoList.ContainsKey(name))
                {
                    return;
                }

                PlcInfoList.Add(name, node);
            }
        }
        /// <summary>
        /// Reverse-lookup record filled by InitializePlcInfo so that
        /// GetPlcDeviceInfoFromInternalName can map a driver and equipment internal name back to
        /// the series and model keys of _plcInfoList.
        /// </summary>
        [CoverageExclude]
        private class DriverSeriesInformation
        {
            public string EquipmentInternalName { get; set; }

            public string ModelName { get; set; }

            public string SeriesName { get; set; }
        }
        #endregion
        #region private fields...
        /// <summary>
        /// Base path (ending in a dot) of the catalog last loaded. InitializePlcInfo compares it to
        /// skip reloading the same folder, and GetPlcSeries uses it to locate the catalog's
        /// language file.
        /// </summary>
        private static string plcInfoFileNameBase = string.Empty;
        private static string cachedPlcxmlpath = string.Empty;
        /// <summary>
        /// Process-wide XPath of the property currently being processed. SetXpathForParentProperty
        /// and GetConditionAffectedProperties set it; GetParentXpathValue, RecursiveXpath and
        /// AddAffectedConditionProperties read it, so its value depends on the most recent call
        /// that set it.
        /// </summary>
        private static string ParentXpathValue = string.Empty;
        #endregion
        #region private...
        /// <summary>
        /// Series name to cached series data. It stays null until InitializePlcInfo runs, and
        /// GetPlcDeviceInfo, GetPlcModels and GetPlcSeries dereference it directly.
        /// </summary>
        private static Dictionary<string, PLCDeviceInformation> _plcInfoList;
        /// <summary>
        /// Driver internal name to every series/model pair whose IOManager names that driver;
        /// several models can share one driver.
        /// </summary>
        private static Dictionary<string, List<DriverSeriesInformation>> _driverSeriesInformationList;

        /// <summary>
        /// A fresh instance is returned on each access, so a caller that adds to the returned
        /// dictionary does not affect later results.
        /// </summary>
        private static IDictionary<string, object> EmptyDictionary
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Builds one group-member descriptor and adds it to the shared
        /// XmlEquipmentGroupInfo.ChildItems, the children of a Struct. The XML type is mapped to
        /// Bool, Int, Enum or String, and nothing is added when a child with the same name
        /// (case-insensitive) is already there. Unlike AddProperties, the caller's Order value is
        /// kept so OrderProperties can sort the group later.
        /// </summary>
        public static void AddGroupChildProperties(string childPropType, string defaultValue, string childPropName, List<EnumValueItem> choiceList, string rule, string ruleType, bool hidden, bool readOnly, string orderNo)
        {
            // Payload for the Enum case only: the allowed choices plus the raw default as
            // FallbackValue, leaving the choice-to-value mapping to the consumer.
            Dictionary<string, object> value = new Dictionary<string, object>();
            value.Add("EnumValuesList", choiceList);
            value.Add("FallbackValue", defaultValue);
            switch (childPropType)
            {
                case "Boolean":
                case "Check":
                    // GetBoolValue accepts true/false text or an integer above zero; "1" gives
                    // true, while "0", "" or "abc" give false.
                    var valueBoolean = GetBoolValue(defaultValue);
                    if (!CheckIsItemPresent(childPropName))
                    {
                        XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>() { { "Name", childPropName }, { "Type", "Bool" }, { "Value", valueBoolean }, { "Rule", rule }, { "RuleType", ruleType }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Order", orderNo } });
                    }

                    break;
                case "Integer":
                case "UpDown":
                    // A default that is not an integer becomes 0: "12" gives 12, "" or "1.5" give
                    // 0.
                    var valueInteger = int.TryParse(defaultValue, out int integervalue) ? integervalue : 0;
                    if (!CheckIsItemPresent(childPropName))
                    {
                        XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>() { { "Name", childPropName }, { "Type", "Int" }, { "Value", valueInteger }, { "Rule", rule }, { "RuleType", ruleType }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Order", orderNo } });
                    }

                    break;
                case "Choice":
                    if (!CheckIsItemPresent(childPropName))
                    {
                        XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>() { { "Name", childPropName }, { "Type", "Enum" }, { "Value", value }, { "Rule", rule }, { "RuleType", ruleType }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Order", orderNo } });
                    }

                    break;
                default:
                    if (!CheckIsItemPresent(childPropName))
                    {
                        XmlEquipmentGroupInfo.ChildItems.Add(new Dictionary<string, object>() { { "Name", childPropName }, { "Type", "String" }, { "Value", defaultValue }, { "Rule", rule }, { "RuleType", ruleType }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Order", orderNo } });
                    }

                    break;
            }
        }
        /// <summary>
        /// Same type mapping as AddGroupChildProperties, but the descriptor goes into the caller's
        /// props list with an empty Order. A Struct stores childItems as its Value and drops rule
        /// data. The ref parameters are only read here, and a name already in props
        /// (case-insensitive) is skipped.
        /// </summary>
        public static void AddProperties(ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> props, List<object> childItems, List<EnumValueItem> choiceList, bool hidden, bool readOnly)
        {
            Dictionary<string, object> value = new Dictionary<string, object>();
            value.Add("EnumValuesList", choiceList);
            value.Add("FallbackValue", defaultValue);

            switch (propType)
            {
                case "Boolean":
                case "Check":
                    var valueBoolean = GetBoolValue(defaultValue);
                    if (!CheckIsItemPresent(propName, props))
                    {
                        props.Add(new Dictionary<string, object>() { { "Name", propName }, { "Type", "Bool" }, { "Value", valueBoolean }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Rule", rule }, { "RuleType", ruleType }, { "Order", "" } });
                    }

                    break;
                case "Integer":
                case "UpDown":
                    var valueInteger = int.TryParse(defaultValue, out int integervalue) ? integervalue : 0;

                    if (!CheckIsItemPresent(propName, props))
                    {
                        props.Add(new Dictionary<string, object>() { { "Name", propName }, { "Type", "Int" }, { "Value", valueInteger }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Rule", rule }, { "RuleType", ruleType }, { "Order", "" } });
                    }

                    break;
                case "Choice":
                    if (!CheckIsItemPresent(propName, props))
                    {
                        props.Add(new Dictionary<string, object>() { { "Name", propName }, { "Type", "Enum" }, { "Value", value }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Rule", rule }, { "RuleType", ruleType }, { "Order", "" } });
                    }

                    break;
                case "Struct":
                    if (!CheckIsItemPresent(propName, props))
                    {
                        // The childItems list is stored by reference, so GetSpecificProperties and
                        // AddEquipmentSpecificConditionalproperty can later clear and refill that
                        // same list and the Struct descriptor shows the updated children.
                        props.Add(new Dictionary<string, object>() { { "Name", propName }, { "Type", "Struct" }, { "Value", childItems }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Rule", string.Empty }, { "RuleType", string.Empty }, { "Order", "" } });
                    }

                    break;
                default:
                    if (!CheckIsItemPresent(propName, props))
                    {
                        props.Add(new Dictionary<string, object>() { { "Name", propName }, { "Type", "String" }, { "Value", defaultValue }, { "ReadOnly", readOnly }, { "Hidden", hidden }, { "Rule", rule }, { "RuleType", ruleType }, { "Order", "" } });
                    }

                    break;
            }
        }

        /// <summary>
        /// Maps each Driver's InternalName default to a pair of its ModuleName default and the
        /// TimeStamp property that CreateFile added. A missing file, a missing element (First
        /// throws) or a duplicate InternalName (Add throws) all end in the catch, which returns an
        /// empty dictionary rather than a partial one.
        /// </summary>
        public static IDictionary<string, Tuple<string, string>> BuildDriverList(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return new Dictionary<string, Tuple<string, string>>();
                }

                XDocument topLevelXml = XDocument.Load(filePath);
                var driverList = new Dictionary<string, Tuple<string, string>>();

                // Descendants finds Driver elements at any depth, so drivers nested under
                // Manufacturer elements are reached without walking that level.
                foreach (var driver in topLevelXml.Descendants(XName.Get("Driver")))
                {
                    var propertyNodes = driver.Element(XName.Get("PropertyInfo")).Elements(XName.Get("Property")).ToArray();
                    string driverName = propertyNodes.First(x => x.Attribute(XName.Get("Name")).Value == "InternalName").Element(XName.Get("Default")).Value;
                    string moduleName = propertyNodes.First(x => x.Attribute(XName.Get("Name")).Value == "ModuleName").Element(XName.Get("Default")).Value;
                    string timestamp = driver.Element(XName.Get("Information")).Elements(XName.Get("Property")).First(x => x.Attribute(XName.Get("ID")).Value == "TimeStamp").Value;
                    driverList.Add(driverName, Tuple.Create(moduleName, timestamp));
                }

                return driverList;
            }
            catch
            {
                return new Dictionary<string, Tuple<string, string>>();
            }
        }

        /// <summary>
        /// Builds the full description of every driver in the merged file, keyed by driver internal
        /// name. Each entry holds names and limits from Information, the manufacturer, the property
        /// descriptors from GetSpecificProperties, per-equipment data from GetEquipments and the
        /// condition map from GetConditionParticipantPath. Any failure, including a duplicate
        /// driver name, returns an empty dictionary.
        /// </summary>
        public static IDictionary<string, IDictionary<string, object>> CreateDriverDictionary(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return new Dictionary<string, IDictionary<string, object>>();
                }

                XDocument topLevelXml = XDocument.Load(filePath);
                XElement topLevel = topLevelXml.Element(XName.Get("IODriverList"));
                var driverDictionary = new Dictionary<string, IDictionary<string, object>>();
                // Walks the Manufacturer level so that each driver entry can record the enclosing
                // ManufacturerName.
                foreach (var manufacturers in topLevel.Elements(XName.Get("Manufacturer")))
                {
                    var manufacturerName = manufacturers.Element(XName.Get("ManufacturerName")).Value;
                    foreach (var driver in manufacturers.Elements(XName.Get("Driver")))
                    {
                        var driverDicitonary = new Dictionary<string, object>();
                        var propertyNodes = driver.Element(XName.Get("PropertyInfo")).Elements(XName.Get("Property")).ToArray();

                        var infoNodes = driver.Element(XName.Get("Information")).Elements(XName.Get("Property")).ToArray();
                        driverDicitonary["Type"] = propertyNodes.First(x => x.Attribute(XName.Get("Name")).Value == "InternalName").Element(XName.Get("Default")).Value;
                        driverDicitonary["ModuleName"] = propertyNodes.First(x => x.Attribute(XName.Get("Name")).Value == "ModuleName").Element(XName.Get("Default")).Value;
                        driverDicitonary["DisplayName"] = infoNodes.First(x => x.Attribute(XName.Get("ID")).Value == "DisplayName").Value;
                        driverDicitonary["DriverType"] = infoNodes.First(x => x.Attribute(XName.Get("ID")).Value == "DriverType").Value;
                        driverDicitonary["MaxAllowedDriver"] = infoNodes.First(x => x.Attribute(XName.Get("ID")).Value == "MaxAllowedDriver").ValueAsInt();
                        driverDicitonary["MaxAllowedEquipment"] = infoNodes.First(x => x.Attribute(XName.Get("ID")).Value == "MaxAllowedEquipment").ValueAsInt();
                        driverDicitonary["ManufacturerName"] = manufacturerName;
                        // GetSpecificProperties resets XmlStringSettingsInfo.ChildItems and works
                        // through the static XmlEquipmentGroupInfo, so drivers and their equipment
                        // are processed strictly one after another.
                        driverDicitonary.Add("Properties", GetSpecificProperties(driver));
                        driverDicitonary.Add("Children", GetEquipments(driver));
                        driverDicitonary.Add("Conditions", GetConditionParticipantPath(driver));
                        // The dictionary key is the Type value just read from InternalName; a
                        // second driver with the same name makes Add throw and the whole result is
                        // discarded by the catch.
                        driverDictionary.Add(driverDicitonary["Type"] as string, driverDicitonary);
                    }
                }

                return driverDictionary;
            }
            catch (Exception)
            {
                return new Dictionary<string, IDictionary<string, object>>();
            }
        }

        /// <summary>
        /// Writes the merged driver list. For each directory, driverExists returns text stored as
        /// the driver's TimeStamp and getDriverConfig returns the driver XML; an empty result from
        /// either skips the directory. Drivers are grouped by their Manufacturer property under
        /// IODriverList with the given Version. A null directory list or any exception gives a
        /// failed result with a message.
        /// </summary>
        public static XmlHelperResult CreateFile(IEnumerable<DirectoryInfo> directories, string filePath, string correctVersion, Func<string, string> driverExists, Func<string, string> getDriverConfig)
        {
            if (directories == null)
            {
                return new XmlHelperResult(false, new List<string> { "dirs is null" });
            }

            var manufacturers = new Dictionary<string, List<XElement>>();
            try
            {
                foreach (var di in directories)
                {
                    // A null or empty result means the directory has no usable driver; a non-empty
                    // result is added at the end of this iteration as the TimeStamp property text.
                    var customizedXml = driverExists.Invoke(di.Name);
                    if (string.IsNullOrEmpty(customizedXml))
                    {
                        continue;
                    }

                    var configXml = getDriverConfig.Invoke(di.Name);
                    if (string.IsNullOrEmpty(configXml))
                    {
                        continue;
                    }

                    XDocument driverXml = XDocument.Parse(configXml);
                    // Only documents whose root element is Driver are merged; any other
                    // configuration is skipped silently.
                    if (driverXml.Root.Name != "Driver")
                    {
                        continue;
                    }

                    // Absolute path from the document root; because the root was just checked to
                    // be Driver, this is the root's own Information element.
                    XElement info = driverXml.Root.XPathSelectElement("/Driver/Information");
                    foreach (XElement Element in info.XPathSelectElements("Property"))
                    {
                        if (Element.Attribute("ID").Value != "Manufacturer")
                        {
                            continue;
                        }

                        List<XElement> driverList;
                        // First driver for a manufacturer creates its list; later ones append, so
                        // drivers keep their directory order within a manufacturer.
                        if (!manufacturers.TryGetValue(Element.Value, out driverList))
                        {
                            driverList = new List<XElement>();
                            manufacturers.Add(Element.Value, driverList);
                        }

                        driverXml.Root.Name = XName.Get("Driver");
                        driverList.Add(driverXml.Root);
                        // The Manufacturer property is removed because the enclosing Manufacturer
                        // element carries that name instead. The break right after stops the
                        // enumeration, so the removal does not disturb the ongoing selection.
                        Element.Remove();
                        break;
                    }

                    // The TimeStamp is appended even when no Manufacturer property was found, but
                    // such a driver was never added to a manufacturer list, so it does not appear
                    // in the saved file.
                    info.Add(new XElement(XName.Get("Property"), customizedXml, new XAttribute(XName.Get("ID"), "TimeStamp")));
                }

                var topLevel = new XElement(XName.Get("IODriverList"));
                // IsValidVersion later compares this attribute ordinally with the expected version
                // string.
                topLevel.Add(new XAttribute("Version", correctVersion));
                foreach (KeyValuePair<string, List<XElement>> manufacturer in manufacturers)
                {
                    var manufacturerList = new XElement(XName.Get("Manufacturer"), new XElement(XName.Get("ManufacturerName"), manufacturer.Key));
                    foreach (XElement driver in manufacturer.Value)
                    {
                        manufacturerList.Add(driver);
                    }

                    topLevel.Add(manufacturerList);
                }

                // Save replaces any existing file at filePath; the result reports success only
                // after the write returns.
                topLevel.Save(filePath);
                return new XmlHelperResult(true);
            }
            catch (Exception e)
            {
                return new XmlHelperResult(false, new List<string> { e.Message });
            }
        }

        /// <summary>
        /// Finds the properties whose conditions react to a changed value and returns a descriptor
        /// for each, with its current value and choices. Driver.xml is loaded from xmlDirectory,
        /// and when equipmentInternalName is given the search moves to the Equipment whose
        /// InternalName default matches. SioType uses its own interface-based path; other names use
        /// the Condition children of the named property, or of the element at xpathValue when that
        /// is supplied.
        /// </summary>
        public static IList<IDictionary<string, object>> GetConditionAffectedProperties(string conditionDeterminerName, object conditionDeterminerData, string xmlDirectory, string driverInternalName, string equipmentInternalName, Func<string, object> propertyDataGetter, string xpathValue = null)
        {
            XDocument driverXMLData = XDocument.Load(xmlDirectory + "\\" + "Driver.xml");
            XElement driverElement = driverXMLData?.Root;
            if (equipmentInternalName != null)
            {
                driverElement = driverElement.XPathSelectElement(FormattableString.Invariant($"Equipment[PropertyInfo/Property[@Name=\"InternalName\"]/Default=\"{equipmentInternalName}\"]"));
            }

            XElement UiLayout = driverElement.Element("UILayout");
            XElement information = driverElement.Element("Information");
            IList<IDictionary<string, object>> affectedProperties = new List<IDictionary<string, object>>();
            if (conditionDeterminerName == "SioType")
            {
                AddAffectedConditionPropertiesForSIOType(information.Element(comport).Element("InterfaceList").Elements("Interface"), conditionDeterminerData, propertyDataGetter, UiLayout, affectedProperties, information);
            }
            else
            {
                IEnumerable<XElement> conditions;
                if (!string.IsNullOrEmpty(xpathValue))
                {
                    conditions = driverElement.XPathSelectElement(xpathValue)?.Elements("Condition");
                }
                else
                {
                    // The union matches the property directly under PropertyInfo or nested at any
                    // depth below another PropertyInfo child, for example inside a condition.
                    // SelectMany gathers the direct Condition children of every match.
                    conditions = driverElement.XPathSelectElements(FormattableString.Invariant($"(PropertyInfo/Property[@Name=\"{conditionDeterminerName}\"]) | (PropertyInfo/*//Property[@Name=\"{conditionDeterminerName}\"])")).SelectMany(p => p.Elements("Condition"));
                }

                ParentXpathValue = string.Empty;
                // The caller's xpathValue becomes the shared ParentXpathValue, so
                // AddAffectedConditionProperties attaches XPath values relative to it; null or
                // empty turns that step off.
                ParentXpathValue = xpathValue;
                AddAffectedConditionProperties(conditions, conditionDeterminerData, propertyDataGetter, UiLayout, affectedProperties, information);
            }

            return affectedProperties;
        }
        /// <summary>
        /// Same evaluation for one device-address configuration. Here xmlDirectory holds XML text
        /// that is parsed, not a folder path. The Configuration whose Type list contains dataType
        /// becomes the root, and null is returned when none matches. ParentXpathValue is cleared
        /// first, so no XPath values are attached.
        /// </summary>
        public static IList<IDictionary<string, object>> GetDeviceAddressConditionAffectedProperties(string conditionDeterminerName, object conditionDeterminerData, string xmlDirectory, string dataType, Func<string, object> propertyDataGetter)
        {
            XDocument driverXMLData = XDocument.Parse(xmlDirectory);
            XElement driverElement = driverXMLData?.Root;
            ParentXpathValue = null;
            driverElement = GetConfigurationRootElement(driverElement, dataType);
            if (driverElement == null)
            {
                return null;
            }

            XElement UiLayout = driverElement.Element("UILayout");
            IList<IDictionary<string, object>> affectedProperties = new List<IDictionary<string, object>>();
            var conditions = driverElement.XPathSelectElements(FormattableString.Invariant($"(PropertyInfo/Property[@Name=\"{conditionDeterminerName}\"]) | (PropertyInfo/*//Property[@Name=\"{conditionDeterminerName}\"])")).SelectMany(p => p.Elements("Condition"));
            XElement information = driverElement.Element("Information");
            AddAffectedConditionProperties(conditions, conditionDeterminerData, propertyDataGetter, UiLayout, affectedProperties, information);
            return affectedProperties;
        }

        /// <summary>
        /// Returns the driver and equipment names, port mask, CPU and link interface text for one
        /// model of one series, read from the model node after language conversion. Empty inputs,
        /// an unknown series or an unknown model give an empty dictionary. The language step falls
        /// back to the untranslated node when it yields null.
        /// </summary>
        public static IDictionary<string, object> GetPlcDeviceInfo(string plcSeries, string plcModel, string lang)
        {
            if (string.IsNullOrEmpty(plcSeries) || string.IsNullOrEmpty(plcModel))
            {
                return EmptyDictionary;
            }

            if (!_plcInfoList.TryGetValue(plcSeries, out var series))
            {
                return EmptyDictionary;
            }

            if (!series.PlcInfoList.TryGetValue(plcModel, out var model))
            {
                return EmptyDictionary;
            }

            // Apply regional language conversion
            model = XDocLangConversionNode(model, series.FileNameBase, lang) ?? model;

            const string driverInternalName = "DriverInternalName";
            const string equipmentInternalName = "EquipmentInternalName";
            const string supportedPorts = "SupportedPorts";
            const string seriesName = "SeriesName";
            const string modelName = "ModelName";
            const string cpuName = "CpuName";
            const string linkInterfaces = "LinkInterfaces";

            // SupportedPorts is the bit mask from GetSuppotedPorts; CpuName and LinkInterfaces are
            // the raw text of the Info nodes, or null when absent.
            return new Dictionary<string, object>
            {
                [driverInternalName] = GetDriverInternalName(model),
                [equipmentInternalName] = GetEquipmentInternalName(model),
                [supportedPorts] = GetSuppotedPorts(model),
                [seriesName] = plcSeries,
                [modelName] = plcModel,
                [cpuName] = GetCpusDetails(model),
                [linkInterfaces] = GetLinkInterfaces(model),
            };
        }
        /// <summary>
        /// Goes from internal names to series and model through the cache filled by
        /// InitializePlcInfo, taking the first record whose equipment name matches exactly, then
        /// delegates to GetPlcDeviceInfo.
        /// </summary>
        public static IDictionary<string, object> GetPlcDeviceInfoFromInternalName(string driverInternalName, string equipmentInternalName, string lang)
        {
            if (!_driverSeriesInformationList.TryGetValue(driverInternalName, out var series))
            {
                return EmptyDictionary;
            }

            var plcInfo = series.FirstOrDefault(e => e.EquipmentInternalName == equipmentInternalName);
            if (plcInfo == null)
            {
                return EmptyDictionary;
            }

            return GetPlcDeviceInfo(plcInfo.SeriesName, plcInfo.ModelName, lang);
        }

        /// <summary>
        /// Lists (model key, translated display name) pairs for one series. An empty or unknown
        /// series name gives an empty list, and a model whose Identity/DisplayName text comes back
        /// empty is left out.
        /// </summary>
        public static IEnumerable<Tuple<string, string>> GetPlcModels(string plcSeriesName, string lang)
        {
            var items = new List<Tuple<string, string>>();
            if (string.IsNullOrEmpty(plcSeriesName))
            {
                return items;
            }

            if (!_plcInfoList.TryGetValue(plcSeriesName, out var manufacture))
            {
                return items;
            }

            foreach (var model in manufacture.PlcInfoList)
            {
                // XDocLangConversionNode returns null for an empty lang or a failed conversion;
                // XPathQuery then returns an empty string, so with an empty lang every model is
                // left out.
                var displayName = XPathQuery(XDocLangConversionNode(model.Value, manufacture.FileNameBase, lang), "Identity/DisplayName/text()");
                if (!string.IsNullOrEmpty(displayName))
                {
                    items.Add(Tuple.Create(model.Key, displayName));
                }
            }

            return items;
        }

        /// <summary>
        /// Lists (series key, translated display name) pairs from the catalog nodes. The
        /// translation uses the catalog's own base path, not the series files, and series without a
        /// display name are left out.
        /// </summary>
        public static IEnumerable<Tuple<string, string>> GetPlcSeries(string lang)
        {
            var items = new List<Tuple<string, string>>();
            foreach (var manufacture in _plcInfoList)
            {
                var displayName = XPathQuery(XDocLangConversionNode(manufacture.Value.PlcNode, plcInfoFileNameBase, lang), "Identity/DisplayName/text()");
                if (!string.IsNullOrEmpty(displayName))
                {
                    items.Add(Tuple.Create(manufacture.Key, displayName));
                }
            }

            return items;
        }

        /// <summary>
        /// Loads the PLC catalog and every series file it names into the static caches that the
        /// query methods read. Calling again with the same folder returns at once. A failure is
        /// traced and rethrown to the caller.
        /// </summary>
        public static void InitializePlcInfo(string infoFolder)
        {
            try
            {
                var doctmp = Path.Combine(infoFolder, plcinfofilename);
                // Drops the extension but keeps its dot: for "dir\PLCs.xml" the extension ".xml"
                // has length 4, so Length-4+1 characters remain, giving "dir\PLCs.". Appending a
                // language value L then names "dir\PLCs.L".
                var basetmp = doctmp.Substring(0, doctmp.Length - Path.GetExtension(doctmp).Length + 1);
                // The comparison is ordinal, so the same folder spelled with different casing
                // loads the files again.
                if (string.Equals(plcInfoFileNameBase, basetmp, StringComparison.Ordinal))
                {
                    return;
                }

                if (_driverSeriesInformationList == null)
                {
                    _driverSeriesInformationList = new Dictionary<string, List<DriverSeriesInformation>>();
                }

                // Both caches are emptied before loading so entries from a previously loaded
                // folder cannot mix with the new ones.
                _driverSeriesInformationList.Clear();

                if (_plcInfoList == null)
                {
                    _plcInfoList = new Dictionary<string, PLCDeviceInformation>();
                }

                _plcInfoList.Clear();

                plcInfoFileNameBase = basetmp;

                var plcDocument = new XPathDocument(doctmp);
                foreach (XPathNavigator navPLCModel in plcDocument.CreateNavigator().Select("/PLCDevices/PLCSeries").OfType<XPathNavigator>())
                {
                    // The Name attribute of the series' Models child names both the series file
                    // and the series key; a series without it is skipped.
                    var manufactureName = navPLCModel.SelectSingleNode("Models")?.GetAttribute("Name", string.Empty);
                    if (string.IsNullOrEmpty(manufactureName))
                    {
                        continue;
                    }

                    doctmp = Path.Combine(infoFolder, manufactureName + xmlfileextension);
                    // Each series has its own file, folder\Name.xml, whose /PLCInfo/Series nodes
                    // are the individual models.
                    var doc = new XPathDocument(doctmp);
                    XPathNodeIterator iter = doc.CreateNavigator().Select("/PLCInfo/Series");

                    var device = new PLCDeviceInformation();
                    device.PlcNode = navPLCModel;
                    // Removing the last three characters strips "xml" but keeps the dot, e.g.
                    // "dir\X.xml" becomes "dir\X.", the same shape as plcInfoFileNameBase.
                    device.FileNameBase = doctmp.Substring(0, doctmp.Length - 3);

                    foreach (XPathNavigator plcinfo in iter.OfType<XPathNavigator>())
                    {
                        var plcName = plcinfo.GetAttribute("Name", string.Empty);
                        if (string.IsNullOrEmpty(manufactureName))
                        {
                            continue;
                        }

                        device.AddEntry(plcName, plcinfo);

                        // save driver internal name to series/model cache for fast finding
                        var driverInternalName = GetDriverInternalName(plcinfo);
                        // Models with no Driver property in IOManager stay browsable by series but
                        // cannot be found by internal name.
                        if (string.IsNullOrEmpty(driverInternalName))
                        {
                            continue;
                        }

                        var driverSeriesModel = new DriverSeriesInformation
                        {
                            EquipmentInternalName = GetEquipmentInternalName(plcinfo),
                            SeriesName = manufactureName,
                            ModelName = plcName,
                        };

                        // Several models can use one driver, so records for the same driver
                        // accumulate in one list in document order.
                        if (_driverSeriesInformationList.ContainsKey(driverInternalName))
                        {
                            _driverSeriesInformationList[driverInternalName].Add(driverSeriesModel);
                        }
                        else
                        {
                            _driverSeriesInformationList[driverInternalName] = new List<DriverSeriesInformation> { driverSeriesModel };
                        }
                    }

                    // A series file with no models is not cached, so that series does not appear
                    // in GetPlcSeries.
                    if (device.PlcInfoList.Count > 0)
                    {
                        _plcInfoList.Add(manufactureName, device);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown after tracing. plcInfoFileNameBase was already updated
                // before loading, so the caches hold whatever was loaded up to the failure.
                Trace.WriteLine("DeviceInfo.InitializePlcInfo: Exception in contructor. Exception: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// True only when the file exists, parses, has an IODriverList root with a Version
        /// attribute, and that attribute equals the expected string exactly (ordinal). Any missing
        /// piece or parse error gives false instead of an exception.
        /// </summary>
        public static bool IsValidVersion(string filePath, string correctVersionString)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return false;
                }

                XDocument xmldoc = XDocument.Load(filePath);
                string version = xmldoc.Element(XName.Get("IODriverList")).Attribute(XName.Get("Version")).Value;
                return string.Equals(version, correctVersionString, StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the conditions whose operator matches the determiner value and turns their
        /// properties into result descriptors. Before adding a property it recurses into that
        /// property's own conditions using the property's current value from propertyDataGetter, so
        /// nested results come before their parent. The first descriptor added for a name wins;
        /// later ones with the same name are skipped.
        /// </summary>
        private static void AddAffectedConditionProperties(IEnumerable<XElement> conditions, object conditionDeterminerData, Func<string, object> propertyDataGetter, XElement uiLayout, IList<IDictionary<string, object>> affectedProperties, XElement information)
        {
            // The Where is deferred and runs again for Any and for the foreach, so
            // IsConditionMatched is called more than once per condition.
            conditions = conditions?.Where(x => IsConditionMatched(x, conditionDeterminerData));
            if (conditions == null || !conditions.Any())
            {
                return;
            }

            foreach (var cond in conditions)
            {
                var properties = cond?.Elements("Property");
                if (properties == null || !properties.Any())
                {
                    return;
                }

                foreach (var prop in properties)
                {
                    var childConditions = prop.Elements("Condition");
                    var propertyValue = propertyDataGetter.Invoke(prop.Attribute("Name").Value);
                    // Depth-first: a property's dependent properties are evaluated with the
                    // property's live value and added to affectedProperties before the property
                    // itself.
                    AddAffectedConditionProperties(childConditions, propertyValue, propertyDataGetter, uiLayout, affectedProperties, information);
                    List<EnumValueItem> choiceList = null;
                    var uiPath = prop.Attribute("UIPath");
                    var propName = prop.Attribute("Name").Value;
                    var propType = prop.Attribute("Type").Value;
                    var choiceRule = prop.Element("Rule");
                    // Gives the live value, or the XML default when the live value is null or the
                    // property is a choice field, checked against any Range or MultiValue rule.
                    var defaultValue = GetPropertyValue(propertyDataGetter, prop, choiceRule, uiLayout);
                    // The name test is exact and case-sensitive, unlike the case-insensitive
                    // checks used when building the full property lists.
                    if (affectedProperties.Any(p => p["Name"].ToString() == propName))
                    {
                        continue;
                    }

                    // For a Choice rule with a UIPath this can replace propName and propType with
                    // the UI field's, and fills choiceList with only the values the rule allows.
                    AddChoiceRuleAffcetedConditionProperties(uiLayout, ref choiceList, uiPath, ref propName, ref propType, choiceRule, information, defaultValue);

                    var property = GetPropertyObject(propName, defaultValue, propType, choiceList);
                    affectedProperties.Add(property);
                    // XPath values are attached only when the caller supplied an xpathValue; the
                    // path is rebuilt from the property's ancestors up to the named parent
                    // property.
                    if (!string.IsNullOrEmpty(ParentXpathValue))
                    {
                        var xpathValue = GetConditionPropXpathValue(prop, ParentXpathValue, conditionDeterminerData, cond);
                        SetXpathForDriverProperty(prop, cond, xpathValue, affectedProperties, true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles SioType, whose value is an index into the COMPort InterfaceList. The interface
        /// at that index gives a Flow choice list split on '|', and a VCC field in UILayout gives a
        /// VCC choice list. For example SioType "1" with a second interface Flow "None|RTS" yields
        /// Flow choices 0 None and 1 RTS.
        /// </summary>
        private static void AddAffectedConditionPropertiesForSIOType(IEnumerable<XElement> interfaceList, object conditionDeterminerData, Func<string, object> propertyDataGetter, XElement UiLayout, IList<IDictionary<string, object>> affectedProperties, XElement information)
        {
            int i = 0;
            int itemIndex = 0;
            foreach (XElement element in interfaceList)
            {
                // A value that does not parse leaves sioType 0, which selects the first interface.
                int.TryParse(conditionDeterminerData.ToString(), out int sioType);
                if (i == sioType)
                {
                    var choiceList = new List<EnumValueItem>();
                    string[] items = element.Element("Flow").Value.Split('|');
                    if (items != null && items.Count() > 0)
                    {
                        foreach (string item in items)
                        {
                            var choice = new EnumValueItem(itemIndex++, item, null);
                            choiceList.Add(choice);
                        }
                    }

                    affectedProperties.Add(GetPropertyObject("Flow", string.Empty, "Choice", choiceList));
                }

                i++;
            }

            var fields = UiLayout?.Element("Fields").Elements("Field");
            foreach (var field in fields)
            {
                if (field.Attribute("Name").Value == "VCC")
                {
                    int.TryParse(conditionDeterminerData.ToString(), out int sioType);
                    var choiceList = new List<EnumValueItem>();
                    // Only SioType 0 offers the VCC options, taken from the field's Identity
                    // String split on '/'; any other type gets a single NONE choice with value 0.
                    if (sioType == 0)
                    {
                        string[] items = (field.Element("Identity")?.Element("String")?.Value).Split('/');

                        if (items != null && items.Count() > 0)
                        {
                            int internalIndex = 0;
                            foreach (string item in items)
                            {
                                var choice = new EnumValueItem(internalIndex++, item, null);
                                choiceList.Add(choice);
                            }
                        }
                    }
                    else
                    {
                        var choice = new EnumValueItem(0, "NONE", null);
                        choiceList.Add(choice);
                    }

                    affectedProperties.Add(GetPropertyObject("VCC", string.Empty, "Choice", choiceList));
                }
            }
        }

        /// <summary>
        /// Builds a choice list only when the property has a Rule of Type Choice and a UIPath. The
        /// UI field's Type replaces propType, GetDriverProperties collects the field's items, and
        /// the rule then trims the list to the allowed values.
        /// </summary>
        private static void AddChoiceRuleAffcetedConditionProperties(XElement uiLayout, ref List<EnumValueItem> choiceList, XAttribute uiPath, ref string propName, ref string propType, XElement choiceRuleitem, XElement information, string defaultValue)
        {
            if (choiceRuleitem != null)
            {
                XElement choiceRule = choiceRuleitem.Attribute("Type")?.Value == "Choice" ? choiceRuleitem : null;
                if (choiceRule != null && uiPath != null)
                {
                    GetPropertyFeildValues(uiLayout, uiPath, propName, out var fields, out var propertyField);

                    choiceList = new List<EnumValueItem>();
                    var typeAttribute = propertyField?.Attribute("Type")?.Value;
                    propType = typeAttribute ?? propType;
                    string sioDefaultValue = string.Empty;
                    // propName is passed as both name and propName. The empty sioDefaultValue
                    // means SerialFlow and SerialPower choices only come from an interface whose
                    // Type attribute is empty.
                    GetDriverProperties(fields, choiceList, ref propName, ref propName, ref propType, information, ref defaultValue, sioDefaultValue);
                    FillterPropertyValueBasedOnChoice(ref choiceList, choiceRule);
                }
            }
        }

        /// <summary>
        /// Dispatches condition expansion by element kind: Driver elements expand only when the
        /// property has Condition children, and Equipment elements go through the group-aware path.
        /// </summary>
        private static void AddConditionalProperties(XElement element, XElement property, string propName, string propType, string defaultValue, List<object> props, ref string name, XElement groups, string groupName, List<string> groupNameList, List<object> childItems)
        {
            var elementName = element.Name.ToString();
            if (elementName == "Driver")
            {
                var childConditions = property?.Elements("Condition");
                if (childConditions != null && childConditions.Any())
                {
                    FindRecursiveCondtionsForDriver(element, property, defaultValue, props, name);
                }
            }
            else if (elementName == "Equipment")
            {
                AddCondtionForEquipments(element, ref propName, ref propType, defaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, elementName, property, props);
            }
        }

        /// <summary>
        /// Expands the conditions nested under a conditional equipment property, comparing each
        /// against that property's own Default. isParentConsidered carries the parent's result
        /// down, so a nested condition counts as satisfied only when every enclosing one was too.
        /// </summary>
        private static void AddConditionPropertyChildren(XElement element, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, XElement conProperty, ref string conditionalType, string conditionalDefaultValue, List<object> props, bool isParentConsidered)
        {
            var childConditions = conProperty.Elements("Condition");
            var propertyDefaultValue = conProperty?.Element("Default") == null ? string.Empty : conProperty?.Element("Default")?.Value;

            if (childConditions != null && childConditions.Any())
            {
                foreach (var condition in childConditions)
                {
                    AddEquipmentSpecificConditionalproperty(element, ref name, ref conditionalType, conditionalDefaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, condition, propertyDefaultValue, props, isParentConsidered);
                }
            }
        }

        /// <summary>
        /// Starts expansion for an equipment property that has conditions; a property without
        /// Condition children adds nothing more.
        /// </summary>
        private static void AddCondtionForEquipments(XElement element, ref string propName, ref string propType, string defaultValue, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, string elementName, XElement property, List<object> props)
        {
            var childConditions = property.Elements("Condition");
            if (childConditions != null && childConditions.Any())
            {
                FindRecursiveConditionsForEquipments(ref propName, ref propType, defaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, element, property, props);
            }
        }

        /// <summary>
        /// Expands one driver condition: it is satisfied when the controlling property's Default
        /// equals the condition Value (case-insensitive). When satisfied, an earlier descriptor
        /// with the same name is removed and re-added with this condition's data. Example: Mode
        /// defaults to "1" with conditions "0" and "1" both defining Speed; "0" adds Speed, then
        /// "1" replaces it and its XPath.
        /// </summary>
        private static void AddDriverSpecficConditionalProperty(XElement element, string defaultValue, List<object> props, string name, XElement condition, string propDefaultValue)
        {
            var isConditionSatisfied = PropertconditionEvaluation(condition, propDefaultValue);
            // Resolves the controlling property's XPath from its descriptor already in props,
            // falling back to ParentXpathValue.
            string parentXpathValue = GetParentXpathValue(props, condition);
            foreach (var conProperty in condition?.Elements("Property"))
            {
                var propName = conProperty?.Attribute("Name").Value;
                var propType = conProperty?.Attribute("Type").Value;
                var propertyDefaultValue = conProperty?.Element("Default") == null ? string.Empty : conProperty?.Element("Default")?.Value;
                var uiPath = conProperty?.Attribute("UIPath");
                var conditionalType = string.Empty;
                var conditionName = string.Empty;
                var choiceList = new List<EnumValueItem>();
                // For a property with a UIPath, the matching UI field supplies the resolved name,
                // type and choices; otherwise conditionalType and conditionName stay empty and are
                // filled from the XML in PropertyCheck.
                GetUiPathSpecificPropertyType(element, ref propName, ref propertyDefaultValue, uiPath, ref conditionalType, ref conditionName, choiceList);
                var choiceRule = conProperty?.Element("Rule");
                var hidden = Convert.ToBoolean(conProperty?.Attribute("Hidden")?.Value, CultureInfo.InvariantCulture);
                var readOnly = Convert.ToBoolean(conProperty?.Attribute("ReadOnly")?.Value, CultureInfo.InvariantCulture);
                var rule = choiceRule?.Value;
                var ruleType = choiceRule?.Attribute("Type")?.Value;
                var childItems = new List<object>();
                // Removal happens before AddProperties, which skips names already present; without
                // it a satisfied condition could not replace an earlier descriptor.
                PropertyCheck(ref props, isConditionSatisfied, propName, propType, propertyDefaultValue, ref conditionalType, ref conditionName);
                if (isConditionSatisfied)
                {
                    // Also clears a same-named entry from the shared group children, which driver
                    // properties do not normally use.
                    RemovePropertyFromList(propertyDefaultValue, propName);
                }

                AddProperties(ref conditionalType, ref conditionName, ref propertyDefaultValue, ref name, ref rule, ref ruleType, props, childItems, choiceList, hidden, readOnly);
                SetXpathForProperty(conProperty, condition, parentXpathValue, props, isConditionSatisfied);
                SetBaseType(props, propType);
                RecursivePropertyCondition(element, props, name, conProperty, propertyDefaultValue);
            }
        }

        /// <summary>
        /// Equipment counterpart of the driver expansion: each property of the condition becomes a
        /// group child through GetEquipmentProperties. The current child list is then refreshed,
        /// its last entry gets an XPath and base type, and the nested conditions are expanded.
        /// Satisfaction requires both the parent result and a match with the property's Default.
        /// </summary>
        private static void AddEquipmentSpecificConditionalproperty(XElement element, ref string propName, ref string propType, string defaultValue, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, XElement condition, string propDefaultValue, List<object> props, bool isParentConsidered)
        {
            var uiLayout = element.Element("UILayout");
            var isConditionSatisfied = isParentConsidered && PropertconditionEvaluation(condition, propDefaultValue);
            string parentXpathValue = GetParentXpathValue(childItems, condition);
            foreach (var conProperty in condition?.Elements("Property"))
            {
                GetEquipmentConditionPropertyValue(out propName, out propType, isConditionSatisfied, conProperty, out var conditionName, out var conditionalType, out var uiPath, out var conditionalDefaultValue, out var conditionalUiPath, out var hidden, out var readOnly);
                // Conditional properties without a UIPath, or with neither groups nor any UILayout
                // content, cannot be placed in a group and are skipped.
                if ((groups == null && uiLayout?.HasElements == false) || uiPath == null)
                {
                    continue;
                }

                GetEquipmentProperties(element, groups, ref conditionName, ref propName, ref propType, ref groupName, conditionalUiPath, groupNameList, conditionalDefaultValue, hidden, readOnly);
                // When the group already existed, the list is cleared and refilled in place so a
                // Struct descriptor that already references it sees the new child; otherwise a
                // fresh copy is made.
                if (XmlEquipmentGroupInfo.IsGroupAdded)
                {
                    childItems.Clear();
                    childItems.AddRange(XmlEquipmentGroupInfo.ChildItems);
                    SetXpathForProperty(conProperty, condition, parentXpathValue, childItems, isConditionSatisfied);
                    SetBaseType(childItems, conditionalType);
                    AddConditionPropertyChildren(element, ref name, groups, ref groupName, groupNameList, ref childItems, conProperty, ref conditionalType, conditionalDefaultValue, props, isParentConsidered);
                }
                else
                {
                    childItems = XmlEquipmentGroupInfo.ChildItems?.ToList();
                    SetXpathForProperty(conProperty, condition, parentXpathValue, childItems, isConditionSatisfied);
                    SetBaseType(childItems, conditionalType);
                    AddConditionPropertyChildren(element, ref name, groups, ref groupName, groupNameList, ref childItems, conProperty, ref conditionalType, conditionalDefaultValue, props, isParentConsidered);
                }
            }
        }

        /// <summary>
        /// Fills an empty type or name from the XML values, adds the descriptor, records the
        /// property's XPath as the new ParentXpathValue, and tags the entry with its XML base type.
        /// </summary>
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
        /// Adds a property that is not in a UI group and then expands its conditions, in that
        /// order, so the conditions can find the parent's descriptor and XPath.
        /// </summary>
        private static void AddProprtiesRecursively(XElement element, List<object> props, List<string> groupNameList, List<object> childItems, XElement property, ref string name, string type, ref string defaultValue, ref string rule, ref string ruleType, bool hidden, bool readOnly, XElement groups, ref string propType, ref string propName, string groupName, List<EnumValueItem> choiceList)
        {
            AddPropertiesWithGroupNull(props, ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, childItems, hidden, readOnly, type, choiceList);
            AddConditionalProperties(element, property, propName, propType, defaultValue, props, ref name, groups, groupName, groupNameList, childItems);
        }

        /// <summary>
        /// Fixed encoding choices; a stored StringEncode value is the position in this list, 0
        /// through 9.
        /// </summary>
        private static List<EnumValueItem> AddStringEncodeValuesToList()
        {
            var values = new List<EnumValueItem>();
            EnumValueItem encodeMode = new EnumValueItem(0, "UTF8", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(1, "UTF16", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(2, "ShiftJIS", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(3, "CodePage850", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(4, "GB2312", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(5, "BIG5", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(6, "KSC5601", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(7, "CodePage1251", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(8, "CodePage874", null);
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(9, "CodePage1252", null);
            values.Add(encodeMode);
            return values;
        }

        /// <summary>
        /// Adds StringEncode or StringMode only when the parent element's Information has an
        /// EnableStringEncoding property; the property is then hidden when that setting is false.
        /// An element without a parent, or a parent without the setting, adds nothing. The text
        /// must be true or false, or Convert.ToBoolean throws.
        /// </summary>
        private static void AddStringEncodingProperties(XElement element, List<object> props, ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> childItems, bool hidden, bool readOnly)
        {
            if (element.Parent != null)
            {
                if (FindEnableStringEncodeProperty(element.Parent))
                {
                    hidden = !Convert.ToBoolean(element.Parent.Element("Information").XPathSelectElement(Enablestringencodingpath).Value, CultureInfo.InvariantCulture);
                    AddStringModeAndEncodeProperties(props, ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, null, hidden, readOnly);
                }
            }
        }

        /// <summary>
        /// Turns StringEncode or StringMode into a Choice property and replaces the textual default
        /// with the index of the matching entry as a string. A default matching no entry becomes
        /// null, which AddProperties stores as the Enum FallbackValue.
        /// </summary>
        private static void AddStringModeAndEncodeProperties(List<object> props, ref string propType, ref string propName, ref string defaultValue, ref string name, ref string rule, ref string ruleType, List<object> childItems, bool hidden, bool readOnly)
        {
            var choicelist = name == "StringEncode" ? AddStringEncodeValuesToList() : AddStringModeValuesToList();
            propType = "Choice";
            propName = name;
            var currentDefaultValue = defaultValue;
            // Encodings are matched on DisplayText and string modes on LocalizationKey, so the XML
            // default must use the form each list is searched by.
            defaultValue = name == "StringEncode" ? choicelist?.FirstOrDefault(x => x.DisplayText.Equals(currentDefaultValue.ToString()))?.Value.ToString(CultureInfo.InvariantCulture) : choicelist?.FirstOrDefault(x => x.LocalizationKey.Equals(currentDefaultValue.ToString()))?.Value.ToString(CultureInfo.InvariantCulture);
            AddProperties(ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, props, childItems, choicelist, hidden, readOnly);
            SetBaseType(props, "String");
        }

        /// <summary>
        /// Fixed byte-order choices; a stored StringMode value is the position in this list, 0
        /// through 9.
        /// </summary>
        private static List<EnumValueItem> AddStringModeValuesToList()
        {
            var values = new List<EnumValueItem>();

            EnumValueItem encodeMode = new EnumValueItem(0, "Little Endian", "LittleEndian");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(1, "Big Endian", "BigEndian");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(2, "\"ABCD\" from top address", "CDABGHEF");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(3, "\"BADC\" from top address", "DCBAHGFE");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(4, "\"ABCD\" from bottom address", "EFGHABCD");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(5, "\"DCBA\" from top address", "BADCFEHG");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(6, "\"CDAB\" from top address", "ABCDEFGH");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(7, "\"DCBA\" from bottom address", "HGFEDCBA");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(8, "\"BADC\" from bottom address", "FEHGBADC");
            values.Add(encodeMode);
            encodeMode = new EnumValueItem(9, "\"CDAB\" from bottom address", "GHEFCDAB");
            values.Add(encodeMode);

            return values;
        }

        /// <summary>
        /// Case-insensitive name lookup over descriptor dictionaries; entries that are not
        /// Dictionary&lt;string, object&gt; are ignored, and a null or empty list means not
        /// present.
        /// </summary>
        private static bool CheckIsItemPresent(string propName, List<object> props)
        {
            if (props != null && props.Any())
            {
                foreach (var prop in props)
                {
                    var propertyData = prop as Dictionary<string, object>;
                    object name = string.Empty;
                    if (propertyData != null)
                    {
                        propertyData.TryGetValue("Name", out name);
                        if (string.Equals(name.ToString(), propName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same name lookup as the overload above, but over the shared group children, so
        /// duplicates are detected across every property added to the current group.
        /// </summary>
        private static bool CheckIsItemPresent(string childPropName)
        {
            if (XmlEquipmentGroupInfo.ChildItems != null && XmlEquipmentGroupInfo.ChildItems.Any())
            {
                foreach (var prop in XmlEquipmentGroupInfo.ChildItems)
                {
                    var propertyData = prop as Dictionary<string, object>;
                    object name = string.Empty;
                    if (propertyData != null)
                    {
                        propertyData.TryGetValue("Name", out name);
                        if (string.Equals(name.ToString(), childPropName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts a rule written as "start..end": splitting on '.' gives exactly three parts with
        /// an empty middle. The check is inclusive: "0..100" accepts "50" and "100" but not "150".
        /// A non-integer value or a rule such as "1.5..3", which has four parts, fails.
        /// </summary>
        private static bool CheckRange(XElement prop, string propDefaultValue, string ruleRangeValue)
        {
            if (!int.TryParse(propDefaultValue, out int defaultValue))
            {
                return false;
            }

            string[] splittedValues = ruleRangeValue?.Split('.');
            if (splittedValues == null || !splittedValues.Any() || splittedValues.Count() != 3)
            {
                return false;
            }

            if (!int.TryParse(splittedValues[0], out int startValue))
            {
                return false;
            }

            if (!int.TryParse(splittedValues[2], out int endValue))
            {
                return false;
            }

            if (defaultValue > endValue || defaultValue < startValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a live value against a Range or MultiValue rule and falls back to the XML Default
        /// (or empty) when it fails. MultiValue is a comma list of ranges or exact values:
        /// "1,3,10..20" accepts "15" and "3", while "5" falls back. Other rule types return the
        /// value unchanged.
        /// </summary>
        private static string CheckRangeValues(XElement prop, XElement choiceRuleitem, string propDefaultValue)
        {
            string ruleValueType = choiceRuleitem?.Attribute("Type")?.Value;
            XElement choiceRuleValue = ruleValueType == "Range" || ruleValueType == "MultiValue" ? choiceRuleitem : null;
            if (choiceRuleValue != null)
            {
                string ruleRangeValue = choiceRuleValue.Value;
                if (ruleValueType == "Range")
                {
                    var result = CheckRange(prop, propDefaultValue, ruleRangeValue);
                    if (!result)
                    {
                        propDefaultValue = prop.Element("Default") != null ? prop.Element("Default")?.Value : string.Empty;
                    }
                }
                else
                {
                    var ruleRanges = ruleRangeValue.Split(',');
                    var result = false;
                    foreach (var ruleRange in ruleRanges)
                    {
                        if (ruleRange.Contains(".."))
                        {
                            result = result || CheckRange(prop, propDefaultValue, ruleRange);
                        }
                        else
                        {
                            // Plain values are compared as exact strings, so items in the rule
                            // list must be written without surrounding spaces.
                            result = result || ruleRange == propDefaultValue;
                        }
                    }

                    if (!result)
                    {
                        propDefaultValue = prop.Element("Default") != null ? prop.Element("Default")?.Value : string.Empty;
                    }
                }
            }

            return propDefaultValue;
        }

        private static string ConditionXpathValue(XElement parentNode)
        {
            var xpathValue = string.Empty;
            if ((parentNode != null) && (parentNode.Name.ToString() == "Condition"))
            {
                var value = parentNode.Attribute("Value").Value;
                xpathValue = FormattableString.Invariant($"Condition[@Value=\"{value}\"]/");
            }

            return xpathValue;
        }

        /// <summary>
        /// Booleans become "1" or "0" so they compare with condition values written as digits; null
        /// stays null.
        /// </summary>
        private static string ConvertData(object data)
        {
            if (data is bool)
            {
                return (bool)data ? "1" : "0";
            }

            return data?.ToString();
        }

        /// <summary>
        /// Collects the names of the properties a condition set controls: those directly inside
        /// each condition and those inside conditions nested under them at any depth, without
        /// duplicates. Example: Speed directly and Parity under Speed's condition give
        /// "Speed,Parity".
        /// </summary>
        private static string CreateConditionParticipantProperties(IEnumerable<XElement> conditions)
        {
            return string.Join(",", conditions.SelectMany(c => { return c.XPathSelectElements("Property|Property/Condition/Property|Property/Condition/*//Property").Select(p => p.Attribute("Name").Value); }).Distinct());
        }

        /// <summary>
        /// The rule text lists allowed values separated by '|'. When its count equals the choice
        /// count the list is left whole; otherwise choices whose Value is not listed are removed.
        /// Example: choices 0..3 with rule "0|2" keep 0 and 2. Removals are collected first because
        /// removing inside the foreach would throw.
        /// </summary>
        private static void FillterPropertyValueBasedOnChoice(ref List<EnumValueItem> choiceList, XElement choiceRule)
        {
            var deleteItems = new List<EnumValueItem>();
            var ruleValue = choiceRule.Value;
            var ruleValues = ruleValue.Contains("|") ? ruleValue.Split('|') : new string[] { ruleValue };
            if (choiceList.Count() == ruleValues.Count())
            {
                return;
            }

            foreach (var item in choiceList)
            {
                var ch = ruleValues.FirstOrDefault(v => v == item.Value.ToString(CultureInfo.InvariantCulture));
                if (ch == null)
                {
                    deleteItems.Add(item);
                }
            }

            foreach (var item in deleteItems)
            {
                if (item != null && choiceList.Any())
                {
                    choiceList.Remove(item);
                }
            }
        }

        /// <summary>
        /// False when the element has no Information child; otherwise true only if the
        /// EnableStringEncoding property exists, whatever its value.
        /// </summary>
        private static bool FindEnableStringEncodeProperty(XElement element)
        {
            XElement info = element.Element("Information");
            if (info == null)
            {
                return false;
            }

            return info.XPathSelectElements(Enablestringencodingpath).Any();
        }

        /// <summary>
        /// Evaluates each top-level condition of an equipment property against that property's
        /// Default and passes the result on as isParentConsidered, which gates every nested
        /// condition.
        /// </summary>
        private static void FindRecursiveConditionsForEquipments(ref string propName, ref string propType, string defaultValue, ref string name, XElement groups, ref string groupName, List<string> groupNameList, ref List<object> childItems, XElement element, XElement property, List<object> props)
        {
            var propertyDefaultValue = property?.Element("Default") == null ? string.Empty : property?.Element("Default")?.Value;
            var childConditions = property?.Elements("Condition");
            foreach (var condition in childConditions)
            {
                var isConidtionSatisfied = PropertconditionEvaluation(condition, propertyDefaultValue);
                AddEquipmentSpecificConditionalproperty(element, ref propName, ref propType, defaultValue, ref name, groups, ref groupName, groupNameList, ref childItems, condition, propertyDefaultValue, props, isConidtionSatisfied);
            }
        }

        /// <summary>
        /// Expands each condition of a driver property; each one compares itself with the
        /// property's Default inside AddDriverSpecficConditionalProperty.
        /// </summary>
        private static void FindRecursiveCondtionsForDriver(XElement element, XElement property, string defaultValue, List<object> props, string name)
        {
            var propertyDefaultValue = property?.Element("Default") == null ? string.Empty : property?.Element("Default")?.Value;

            foreach (var condition in property.Elements("Condition"))
            {
                AddDriverSpecficConditionalProperty(element, defaultValue, props, name, condition, propertyDefaultValue);
            }
        }

        /// <summary>
        /// bool.TryParse handles "true"/"false" in any case; otherwise an integer above zero counts
        /// as true, so "2" is true while "-1", "0" and "yes" are false.
        /// </summary>
        private static bool GetBoolValue(string value)
        {
            var valueBoolean = false;
            if (!bool.TryParse(value, out valueBoolean))
            {
                if (int.TryParse(value, out int integervalue) && integervalue > 0)
                {
                    valueBoolean = true;
                }
            }

            return valueBoolean;
        }

        /// <summary>
        /// Maps each controlling property name to the comma-joined names it controls. The
        /// conditions are found anywhere below the direct children of PropertyInfo and grouped by
        /// their parent property's Name. When the UI layout has a field named SioType, a fixed
        /// SioType entry listing Flow and VCC is added to match the special SioType handling.
        /// </summary>
        private static IDictionary<string, string> GetConditionParticipantPath(XElement element)
        {
#pragma warning disable CA1822 // Mark members as static
            var conditionsParticpantsSoruce = element.XPathSelectElements("PropertyInfo/*//Condition").GroupBy(c => c.Parent.Attribute("Name").Value).ToDictionary(g => g.Key, CreateConditionParticipantProperties);
#pragma warning restore CA1822 // Mark members as static
            var fields = element.Element("UILayout")?.Element("Fields")?.Elements("Field");
            var sioProperty = string.Empty;
            if (fields != null)
            {
                // The loop stops at SioType; when it is absent, sioProperty ends up holding the
                // last field's name, which is why the comparison is repeated after the loop.
                foreach (var field in fields)
                {
                    sioProperty = field?.Attribute("Name")?.Value;
                    if (sioProperty == "SioType")
                    {
                        break;
                    }
                }

                if (sioProperty == "SioType")
                {
                    conditionsParticpantsSoruce.Add("SioType", "Flow,VCC");
                }
            }

            return conditionsParticpantsSoruce;
        }

        /// <summary>
        /// Rebuilds the path from the named ancestor property, taken from the last step of
        /// xpathValue, down to this property's enclosing condition. Only prop and xpathValue affect
        /// the result.
        /// </summary>
        private static string GetConditionPropXpathValue(XElement prop, string xpathValue, object conditionDeterminerData, XElement condition)
        {
#pragma warning disable CA1822 // Mark members as static
            string xpathName = GetXpathName(xpathValue);
#pragma warning restore CA1822 // Mark members as static
            string newXpath = string.Empty;

            if (prop != null)
            {
                newXpath = RecursiveXpath(prop, newXpath, xpathName);
            }

            return newXpath;
        }

        /// <summary>
        /// Picks the first Configuration whose Type attribute, split on '|', contains dataType
        /// exactly: "Bit|Word" matches "Word" but not "word". Null means no configuration matches.
        /// </summary>
        private static XElement GetConfigurationRootElement(XElement rootElement, string dataType)
        {
            foreach (var configElement in rootElement.Elements("Configuration"))
            {
                var attributeTypes = configElement.Attribute("Type").Value.Split('|');
                if (attributeTypes == null)
                {
                    continue;
                }

                if (attributeTypes.Contains(dataType))
                {
                    return configElement;
                }
            }

            return null;
        }

        private static string GetCpusDetails(XPathNavigator seriesNode)
        {
            return seriesNode.SelectSingleNode("Info/CPUs")?.Value;
        }

        /// <summary>
        /// Driver internal name from the model's IOManager section, or null when absent.
        /// </summary>
        private static string GetDriverInternalName(XPathNavigator seriesNode)
        {
            return seriesNode.SelectSingleNode("IOManager/Property[@ID=\"Driver\"]")?.Value;
        }

        /// <summary>
        /// Resolves a property against the UI field of the same name. Serial field types become
        /// Choice lists built from COMPort data, and Choice fields take their options from Items.
        /// Any other type only updates propType and propName. When no field matches, propType and
        /// propName are left unchanged.
        /// </summary>
        private static void GetDriverProperties(XElement fields, List<EnumValueItem> choiceList, ref string name, ref string propName, ref string propType, XElement information, ref string defaultValue, string sioDefaultValue)
        {
            foreach (var field in fields.Elements("Field"))
            {
                string fieldName = field.Attribute("Name").Value;
                if (fieldName != name)
                {
                    continue;
                }

                propType = field.Attribute("Type").Value;
                // Serial types are mapped to Choice after their items are built, so callers always
                // see Choice for them.
                if ((fieldName == name) && ((propType == "SerialType") || (propType == "SerialSpeed") || (propType == "SerialFlow") || (propType == "SerialPower")))
                {
                    propName = fieldName;
                    var serialPowerItems = field.Element("Identity")?.Element("String")?.Value;
                    GetSpecialTypeItems(information, choiceList, ref defaultValue, propType, sioDefaultValue, serialPowerItems);
                    propType = "Choice";
                    break;
                }

                if (fieldName == name)
                {
                    XElement identityElement = field.Element("Identity").Element("String");
                    propName = fieldName;
                    if (propType != "Choice")
                    {
                        break;
                    }

                    IEnumerable<XElement> items = field.Element("Items").Elements("Item");
                    foreach (XElement item in items)
                    {
                        string value = item.Attribute("Value")?.Value;
                        // A missing or non-numeric Value attribute yields index 0.
                        int.TryParse(value, out int valueIndex);
                        var identiyItem = item.Element("Identity").Element("String");
                        string id = identiyItem.Attribute("StringID")?.Value;
                        if (identiyItem != null)
                        {
                            EnumValueItem choiceItem = new EnumValueItem(valueIndex, identiyItem.Value, id);
                            choiceList.Add(choiceItem);
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Reads one conditional equipment property. propName and propType are reset to empty so
        /// GetEquipmentProperties can fill them, and Hidden/ReadOnly default to false when absent.
        /// When the condition holds, an earlier group child of the same name is removed so this one
        /// replaces it.
        /// </summary>
        private static void GetEquipmentConditionPropertyValue(out string propName, out string propType, bool isConditionSatisfied, XElement conProperty, out string ConditionName, out string conditionalType, out XAttribute uiPath, out string conditionalDefaultValue, out string conditionalUiPath, out bool hidden, out bool readOnly)
        {
            propName = string.Empty;
            propType = string.Empty;
            ConditionName = conProperty?.Attribute("Name").Value;
            conditionalType = conProperty?.Attribute("Type").Value;
            uiPath = conProperty.Attribute("UIPath");
            conditionalDefaultValue = conProperty?.Element("Default") == null ? string.Empty : conProperty?.Element("Default")?.Value;
            conditionalUiPath = conProperty?.Attribute("UIPath")?.Value;
            hidden = Convert.ToBoolean(conProperty?.Attribute("Hidden")?.Value, CultureInfo.InvariantCulture);
            readOnly = Convert.ToBoolean(conProperty?.Attribute("ReadOnly")?.Value, CultureInfo.InvariantCulture);
            if (isConditionSatisfied)
            {
                RemovePropertyFromList(conditionalDefaultValue, ConditionName);
            }
        }

        private static string GetEquipmentInternalName(XPathNavigator seriesNode)
        {
            return seriesNode.SelectSingleNode("IOManager/Property[@ID=\"Equipment1\"]")?.Value;
        }

        /// <summary>
        /// Adds one property as a child of the UI group named by the first UIPath segment:
        /// "Comm.Timeout" targets group "Comm". The first time a group name is seen, the shared
        /// child collection is reset and IsGroupAdded is false; on later hits it is true and
        /// children accumulate. propType becomes Struct and propName the group's display text,
        /// while the child takes the Field's type, Order and choices.
        /// </summary>
        private static void GetEquipmentProperties(XElement equipmentElement, XElement groups, ref string name, ref string propName, ref string propType, ref string groupName, string uiPath, List<string> groupNameList, string defaultValue, bool hidden, bool readOnly)
        {
            var choiceList = new List<EnumValueItem>();
            var uiGroupName = string.Empty;
            var childPropName = string.Empty;
            var childPropType = string.Empty;
            var orderNo = string.Empty;
            var rule = string.Empty;
            var ruleType = string.Empty;
            var uiPaths = uiPath?.Split('.');
            if (uiPaths != null && uiPaths.Any())
            {
                uiGroupName = uiPaths[0];
            }

            // An empty group name is never recorded, so each such property resets the shared
            // children and is treated as a new group.
            if (!groupNameList.Contains(uiGroupName))
            {
                if (!string.IsNullOrEmpty(uiGroupName))
                {
                    groupNameList.Add(uiGroupName);
                }

                XmlEquipmentGroupInfo.ChildItems = new ObservableCollection<object>();
                XmlEquipmentGroupInfo.IsGroupAdded = false;
            }
            else
            {
                XmlEquipmentGroupInfo.IsGroupAdded = true;
            }

            foreach (XElement group in groups?.Elements("Group") ?? Enumerable.Empty<XElement>())
            {
                groupName = group.Attribute("Name").Value;
                if (uiPaths != null && uiPaths.Any() && uiPaths[0] == groupName)
                {
                    propType = "Struct";
                    XElement identityNode = group.Element("Identity").Element("String");
                    propName = identityNode.Value;
                    XElement fields = group.Element("Fields");
                    IEnumerable<XElement> items = fields.Elements("Field");
                    foreach (XElement item in items)
                    {
                        var eleName = item.Attribute("Name").Value;
                        childPropType = item.Attribute("Type").Value;
                        // Every field read before the match must have Type and Order attributes.
                        // The Order kept is the matching field's and drives OrderProperties.
                        orderNo = item.Attribute("Order").Value;
                        if (eleName == name)
                        {
                            item.Element("Identity").Element("String");
                            childPropName = eleName;
                            if (childPropType == "Choice")
                            {
                                var choiceElements = item.Element("Items").Elements("Item");
                                foreach (var choiceElement in choiceElements)
                                {
                                    string value = choiceElement.Attribute("Value")?.Value;
                                    int.TryParse(value, out int valueIndex);
                                    var identiyItem = choiceElement.Element("Identity").Element("String");
                                    string id = identiyItem.Attribute("StringID")?.Value;
                                    if (identiyItem != null)
                                    {
                                        EnumValueItem choiceItem = new EnumValueItem(valueIndex, identiyItem.Value, id);
                                        choiceList.Add(choiceItem);
                                    }
                                }
                            }

                            // The rule comes from the PropertyInfo entry with the same name, not
                            // from the UI field.
                            GetRule(equipmentElement, ref ruleType, ref rule, eleName);

                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(childPropName))
                    {
                        AddGroupChildProperties(childPropType, defaultValue, childPropName, choiceList, rule, ruleType, hidden, readOnly, orderNo);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Describes each Equipment child of a driver: its internal name, display name, property
        /// descriptors and condition map, in document order.
        /// </summary>
        private static IList<IDictionary<string, object>> GetEquipments(XElement element)
        {
            var equipments = new List<IDictionary<string, object>>();
            foreach (var equipment in element.Elements("Equipment"))
            {
                var equipmentDictionary = new Dictionary<string, object>();
                equipmentDictionary["Type"] = equipment.Element("PropertyInfo").Elements("Property").First(x => x.Attribute("Name").Value == "InternalName").Element("Default").Value;
                equipmentDictionary["DisplayName"] = equipment.Element("Information").Elements("Property").First(x => x.Attribute("ID").Value == "DisplayName").Value;
                var property = GetSpecificProperties(equipment);
                equipmentDictionary.Add("Properties", property);
                equipmentDictionary.Add("Conditions", GetConditionParticipantPath(equipment));
                equipments.Add(equipmentDictionary);
            }

            return equipments;
        }

        /// <summary>
        /// The target is usually the last descriptor, but when that is a Struct it is the newest
        /// shared group child instead, so XPath values land on the field just added rather than on
        /// its group.
        /// </summary>
        private static Dictionary<string, object> GetLastPropertyNode(IList<object> props)
        {
            var lastProperty = (props?.LastOrDefault()) as Dictionary<string, object>;

            if (lastProperty != null && lastProperty["Type"].ToString() == "Struct")
            {
                lastProperty = XmlEquipmentGroupInfo.ChildItems.LastOrDefault() as Dictionary<string, object>;
            }

            return lastProperty;
        }

        /// <summary>
        /// Same selection over the affected-properties list; its Struct case also reads the shared
        /// group children.
        /// </summary>
        private static Dictionary<string, object> GetLastPropertyNode(IList<IDictionary<string, object>> props)
        {
            var lastProperty = (props?.LastOrDefault()) as Dictionary<string, object>;

            if (lastProperty != null && lastProperty["Type"].ToString() == "Struct")
            {
                lastProperty = XmlEquipmentGroupInfo.ChildItems.LastOrDefault() as Dictionary<string, object>;
            }

            return lastProperty;
        }

        private static string GetLinkInterfaces(XPathNavigator seriesNode)
        {
            var linkInterfacesNode = seriesNode.SelectSingleNode("Info/LinkInterfaces");
            return linkInterfacesNode?.Value;
        }

        /// <summary>
        /// Finds the descriptor of the property that owns the condition (the condition's parent
        /// Name, case-insensitive), taking the last one added when names repeat.
        /// </summary>
        private static Dictionary<string, object> GetMatchingProperty(XElement condition, IEnumerable<Dictionary<string, object>> properties)
        {
            return properties?.LastOrDefault(x => x["Name"].ToString().Equals(condition.Parent.Attribute("Name").Value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the stored XPathValue of the property that owns the condition. Top-level
        /// descriptors are searched first, then the children of each Struct. When nothing matches
        /// or no XPath is stored, the shared ParentXpathValue is returned.
        /// </summary>
        private static string GetParentXpathValue(List<object> props, XElement condition)
        {
            var childItems = props.OfType<Dictionary<string, object>>();
            var matchedChildItem = GetMatchingProperty(condition, childItems);
            if (matchedChildItem == null)
            {
                foreach (var childItem in childItems.Where(x => x["Type"].ToString().Equals("Struct", StringComparison.OrdinalIgnoreCase)))
                {
                    var innerChildItems = childItem["Value"] as IList<Dictionary<string, object>>;
                    matchedChildItem = GetMatchingProperty(condition, innerChildItems);
                    if (matchedChildItem != null)
                    {
                        break;
                    }
                }
            }

            object xpathValue;
            if (matchedChildItem == null || !matchedChildItem.TryGetValue("XPathValue", out xpathValue))
            {
                return ParentXpathValue;
            }

            return xpathValue.ToString();
        }

        /// <summary>
        /// A UIPath containing a dot selects the Fields of the group named by its first segment
        /// anywhere below the layout; otherwise the layout's top-level Fields. propertyField is
        /// then the Field named propName, or null.
        /// </summary>
        private static void GetPropertyFeildValues(XElement uiLayout, XAttribute uiPath, string propName, out XElement fields, out XElement propertyField)
        {
            if (uiPath.Value.Contains("."))
            {
                string[] uiPaths = uiPath.Value.Split('.');
                fields = uiLayout.XPathSelectElements(FormattableString.Invariant($".//Groups/Group[@Name=\"{uiPaths[0]}\"]/Fields")).FirstOrDefault();
            }
            else
            {
                fields = uiLayout.Element("Fields");
            }

            propertyField = fields?.XPathSelectElements(FormattableString.Invariant($"Field[@Name=\"{propName}\"]"))?.FirstOrDefault();
        }

        /// <summary>
        /// Builds the short descriptors returned by the affected-property queries: only Name, Type
        /// and Value, plus DisplayType for integers. Example: type "Hex" gives Type Int with
        /// DisplayType Hex, while "UpDown" gives DisplayType Int. For Enum the Value is the choice
        /// list itself, without a FallbackValue.
        /// </summary>
        private static IDictionary<string, object> GetPropertyObject(string propName, string defaultValue, string propType, List<EnumValueItem> choiceList)
        {
            IDictionary<string, object> propObject;
            switch (propType)
            {
                case "Boolean":
                case "Check":
                    var valueBoolean = GetBoolValue(defaultValue);
                    propObject = new Dictionary<string, object>() { { "Name", propName }, { "Type", "Bool" }, { "Value", valueBoolean } };
                    break;
                case "Integer":
                case "Hex":
                case "Oct":
                case "UpDown":
                    var valueInteger = int.TryParse(defaultValue, out int integervalue) ? integervalue : 0;
                    var Displaytype = propType == "Integer" || propType == "UpDown" ? "Int" : propType;
                    propObject = new Dictionary<string, object>() { { "Name", propName }, { "Type", "Int" }, { "DisplayType", Displaytype }, { "Value", valueInteger } };
                    break;
                case "Choice":
                    propObject = new Dictionary<string, object>() { { "Name", propName }, { "Type", "Enum" }, { "Value", choiceList } };
                    break;
                default:
                    propObject = new Dictionary<string, object>() { { "Name", propName }, { "Type", "String" }, { "Value", defaultValue } };
                    break;
            }

            return propObject;
        }

        /// <summary>
        /// Choice fields with a Choice rule, and properties with no live value, use the XML
        /// Default; otherwise the live value is converted to text and checked against any Range or
        /// MultiValue rule.
        /// </summary>
        private static string GetPropertyValue(Func<string, object> propertyDataGetter, XElement prop, XElement choiceRuleitem, XElement uiLayout)
        {
            bool isChoiceType = (choiceRuleitem?.Attribute("Type")?.Value == "Choice" ? choiceRuleitem : null) != null && IsEnumProperty(prop, uiLayout);
            var value = propertyDataGetter.Invoke(prop.Attribute("Name")?.Value);
            string propDefaultValue;
            if (value == null || isChoiceType)
            {
                propDefaultValue = prop.Element("Default") != null ? prop.Element("Default")?.Value : string.Empty;
            }
            else
            {
                propDefaultValue = ConvertData(value);
                propDefaultValue = CheckRangeValues(prop, choiceRuleitem, propDefaultValue);
            }

            return propDefaultValue;
        }

        /// <summary>
        /// Leaves rule and ruleType untouched when no PropertyInfo entry carries that name.
        /// </summary>
        private static void GetRule(XElement equipmentElement, ref string ruleType, ref string rule, string fieldName)
        {
            var field = equipmentElement?.Elements("PropertyInfo")?.Elements("Property")?.FirstOrDefault(element => element.Attribute("Name")?.Value == fieldName);
            if (field != null)
            {
                var ruleNode = field.Element("Rule");
                rule = ruleNode?.Value;
                ruleType = ruleNode?.Attribute("Type")?.Value;
            }
        }

        /// <summary>
        /// Builds serial choices from the COMPort section and turns a textual default into its
        /// index. Example: Speed "9600|19200|38400" with default "19200" gives choices 0..2 and
        /// default "1". SerialFlow and SerialPower use only the interface whose Type equals
        /// sioDefaultValue.
        /// </summary>
        private static void GetSpecialTypeItems(XElement information, List<EnumValueItem> choiceList, ref string defaultValue, string propType, string sioDefaultValue, string serialPowerItems)
        {
            XElement comPort = information.Element(comport);
            switch (propType)
            {
                case "SerialType":
                    XElement interfaceList = comPort.Element("InterfaceList");
                    // The index counts every child of InterfaceList, so it matches the SioType
                    // index used by AddAffectedConditionPropertiesForSIOType.
                    int index = 0;
                    foreach (var node in interfaceList.Elements())
                    {
                        string value = node.Attribute("Type").Value;
                        if (defaultValue == value)
                        {
                            defaultValue = index.ToString(CultureInfo.InvariantCulture);
                        }

                        EnumValueItem enumValue = new EnumValueItem(index++, value, null);
                        choiceList.Add(enumValue);
                    }

                    break;
                case "SerialSpeed":
                    string[] items = comPort.Element("Speed").Value.Split('|');
                    if (items != null)
                    {
                        int itemIndex = 0;
                        foreach (string item in items)
                        {
                            if (defaultValue == item)
                            {
                                defaultValue = itemIndex.ToString(CultureInfo.InvariantCulture);
                            }

                            EnumValueItem choice = new EnumValueItem(itemIndex++, item, null);
                            choiceList.Add(choice);
                        }
                    }

                    break;
                case "SerialFlow":
                    var commonPropertyNodes = comPort.Element("InterfaceList").Elements();
                    foreach (var node in commonPropertyNodes)
                    {
                        if (node.Attribute("Type").Value != sioDefaultValue)
                        {
                            continue;
                        }

                        var data = node.Element("Flow").Value;
                        string[] items1 = data.Split('|');
                        if (items1 != null)
                        {
                            int itemIndex = 0;
                            foreach (string item in items1)
                            {
                                if (defaultValue == item)
                                {
                                    defaultValue = itemIndex.ToString(CultureInfo.InvariantCulture);
                                }

                                var choice = new EnumValueItem(itemIndex++, item, null);
                                choiceList.Add(choice);
                            }
                        }
                    }

                    break;
                case "SerialPower":
                    var interfaceNodes = comPort.Element("InterfaceList").Elements();
                    foreach (var node in interfaceNodes)
                    {
                        if (node.Attribute("Type").Value != sioDefaultValue)
                        {
                            continue;
                        }

                        var valueIsPower = node.Element("SupportsPower").Value;

                        // Only the exact lowercase texts "false" and "true" are recognised; an
                        // interface with any other value adds no power choices.
                        if (valueIsPower == "false")
                        {
                            var choice = new EnumValueItem(0, "None", null);
                            choiceList.Add(choice);
                            continue;
                        }

                        if (valueIsPower == "true")
                        {
                            var powerItems = serialPowerItems.Split('/');
                            int itemIndex = 0;
                            foreach (var item in powerItems)
                            {
                                var choice = new EnumValueItem(itemIndex++, item, null);
                                choiceList.Add(choice);
                            }
                        }
                    }

                    break;
                default:
                    break;
            }

            // Any default still not numeric becomes "0", e.g. a speed absent from the list.
            int.TryParse(defaultValue, out int defaultIndex);
            defaultValue = defaultIndex.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds the property descriptors for one Driver or Equipment element in document order,
        /// skipping InternalName and ModuleName. Driver properties take their type and choices from
        /// the matching UI field. Equipment properties go through string-encoding handling, plain
        /// handling when they have no UIPath or layout, or grouping into Struct descriptors. Each
        /// property's conditions are expanded right after it, and group children are sorted at the
        /// end.
        /// </summary>
        private static IList<object> GetSpecificProperties(XElement element)
        {
            var props = new List<object>();
            var type = element.Name.ToString();
            XElement propertyInformation = element.Element("PropertyInfo");
            var groupNameList = new List<string>();
            var childItems = new List<object>();
            var sioDefaultValue = string.Empty;
            // The shared string-settings collection is reset at the start of every element.
            XmlStringSettingsInfo.ChildItems = new ObservableCollection<object>();
            foreach (XElement property in propertyInformation.Elements("Property"))
            {
                var name = property.Attribute("Name").Value;
                if (name.Equals("InternalName", StringComparison.OrdinalIgnoreCase) || name.Equals("ModuleName", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var baseType = property.Attribute("Type").Value;
                var defaultValue = property.Element("Default") == null ? string.Empty : property.Element("Default").Value;
                var choiceRule = property.Element("Rule");
                var rule = choiceRule?.Value;
                var ruleType = choiceRule?.Attribute("Type")?.Value;
                // The SioType default is remembered so SerialFlow and SerialPower fields later in
                // document order can pick their interface; properties before SioType see an empty
                // value.
                if (name == "SioType")
                {
                    sioDefaultValue = defaultValue;
                }

                var hidden = Convert.ToBoolean(property.Attribute("Hidden")?.Value, CultureInfo.InvariantCulture);
                var readOnly = Convert.ToBoolean(property.Attribute("ReadOnly")?.Value, CultureInfo.InvariantCulture);
                XElement information = element.Element("Information");
                XElement uiLayout = element.Element("UILayout");
                XElement fields = uiLayout?.Element("Fields");
                XElement groups = uiLayout?.Element("Groups");
                var propType = string.Empty;
                var propName = string.Empty;
                var groupName = string.Empty;
                var uiPath = property.Attribute("UIPath")?.Value;
                var choiceList = new List<EnumValueItem>();
                if (type == "Driver")
                {
                    GetDriverProperties(fields, choiceList, ref name, ref propName, ref propType, information, ref defaultValue, sioDefaultValue);
                }

                if (type == "Equipment")
                {
                    if (name == "StringEncode" || name == "StringMode")
                    {
                        AddStringEncodingProperties(element, props, ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, null, hidden, readOnly);
                        continue;
                    }

                    if (groups == null && uiLayout?.HasElements == false || property.Attribute("UIPath") == null)
                    {
                        AddProprtiesRecursively(element, props, groupNameList, childItems, property, ref name, baseType, ref defaultValue, ref rule, ref ruleType, hidden, readOnly, groups, ref propType, ref propName, groupName, choiceList);
                        continue;
                    }

                    GetEquipmentProperties(element, groups, ref name, ref propName, ref propType, ref groupName, uiPath, groupNameList, defaultValue, hidden, readOnly);
                    // The group's Struct is already in props and references childItems, so
                    // refreshing that list in place adds the child without creating a second
                    // Struct; conditions are expanded and the loop continues.
                    if (XmlEquipmentGroupInfo.IsGroupAdded)
                    {
                        childItems?.Clear();
                        childItems?.AddRange(XmlEquipmentGroupInfo.ChildItems);
                        SetXpathForParentProperty(name, props);
                        SetBaseType(childItems, baseType);
                        AddConditionalProperties(element, property, propName, propType, defaultValue, props, ref name, groups, groupName, groupNameList, childItems);
                        continue;
                    }
                    else
                    {
                        // A new group gets a fresh list, which AddProperties below stores as the
                        // Value of a new Struct descriptor.
                        childItems = XmlEquipmentGroupInfo.ChildItems?.ToList();
                        SetBaseType(childItems, baseType);
                    }
                }

                // Falls back to the XML type and name when no UI field resolved them.
                SetPropertyType(ref propType, ref propName, baseType, name);
                AddProperties(ref propType, ref propName, ref defaultValue, ref name, ref rule, ref ruleType, props, childItems, choiceList, hidden, readOnly);
                SetBaseType(props, baseType);
                // Records this property's XPath as ParentXpathValue right before condition
                // expansion, which reads it as the fallback parent path.
                SetXpathForParentProperty(name, props);

                AddConditionalProperties(element, property, propName, propType, defaultValue, props, ref name, groups, groupName, groupNameList, childItems);
            }

            // Sorting runs once after all conditions have added their children, so the Order
            // values of conditional fields are included.
            OrderProperties(props);
            return props;
        }

        /// <summary>
        /// Combines the port elements of the first Modules/Module/Ports node into a bit mask:
        /// COMPort 1, Ethernet 2, USBPort 4, Profibus 8, CanOpen or SupportsCopla 16. Example:
        /// COMPort and Ethernet give 3. A model without that node gives 0, and unknown names are
        /// ignored.
        /// </summary>
        private static int GetSuppotedPorts(XPathNavigator seriesNode)
        {
            var result = 0;

            var modulePorts = seriesNode.SelectSingleNode("Modules/Module/Ports");
            if (modulePorts == null)
            {
                return result;
            }

            foreach (XPathNavigator port in modulePorts.SelectChildren(XPathNodeType.Element))
            {
                switch (port.Name)
                {
                    case comport:
                        result |= 0x01;
                        continue;
                    case ethernet:
                        result |= 0x02;
                        continue;
                    case usbport:
                        result |= 0x04;
                        continue;
                    case profibus:
                        result |= 0x08;
                        continue;
                    case canopen:
                    case supportscopla:
                        result |= 0x10;
                        continue;
                    default:
                        continue;
                }
            }

            return result;
        }

        /// <summary>
        /// Only properties with a UIPath are resolved against the top-level UI fields; with an
        /// empty SIO default, serial flow and power lists come from an interface whose Type is
        /// empty.
        /// </summary>
        private static void GetUiPathSpecificPropertyType(XElement element, ref string propName, ref string conditionalDefaultValue, XAttribute conditionalUiPath, ref string conditionalType, ref string conditionName, List<EnumValueItem> choiceList)
        {
            if (conditionalUiPath != null)
            {
                var information = element.Element("Information");
                var sioDefaultValue = string.Empty;
                var uiLayout = element.Element("UILayout");
                var fields = uiLayout?.Element("Fields");
                GetDriverProperties(fields, choiceList, ref propName, ref conditionName, ref conditionalType, information, ref conditionalDefaultValue, sioDefaultValue);
            }
        }

        private static string GetXpathName(string xpathValue)
        {
            var name = string.Empty;
            if (!(string.IsNullOrEmpty(xpathValue)))
            {
                var res = xpathValue.Split('/');
                if (res != null && res.Length != 0)
                {
                    name = res[res.Length - 1]?.Split('\"')[1];
                }
            }

            return name;
        }

        /// <summary>
        /// Returns true when BaseType is absent, so SetBaseType adds it only once.
        /// </summary>
        private static bool IsBaseTypeExist(Dictionary<string, object> property)
        {
            return !property.ContainsKey("BaseType");
        }

        /// <summary>
        /// Compares the condition's Value with the live data converted by ConvertData. Equal and
        /// NotEqual are exact string tests, and Set accepts any item of a comma list: "1,2,4"
        /// matches true, which converts to "1". An unknown operator never matches.
        /// </summary>
        private static bool IsConditionMatched(XElement condtions, object data)
        {
            var op = condtions.Attribute("Operator").Value;
            var conditionValue = condtions.Attribute("Value").Value;
            var controlValue = ConvertData(data);
            bool result = false;
            switch (op)
            {
                case "Equal":
                    result = conditionValue == controlValue;
                    break;
                case "NotEqual":
                    result = conditionValue != controlValue;
                    break;
                case "Set":
                    result = conditionValue.Split(',').Contains(controlValue);
                    break;
            }

            return result;
        }

        /// <summary>
        /// True only when the property's UIPath leads to a UI field whose Type is Choice; a missing
        /// property, layout, name, UIPath or field gives false.
        /// </summary>
        private static bool IsEnumProperty(XElement prop, XElement uilayout)
        {
            if ((prop == null) || (uilayout == null))
            {
                return false;
            }

            var name = prop.Attribute("Name")?.Value;
            var uiPath = prop.Attribute("UIPath");
            if (name == null || uiPath == null)
            {
                return false;
            }

            GetPropertyFeildValues(uilayout, uiPath, name, out _, out var propertyField);
            if (propertyField == null)
            {
                return false;
            }

            var chType = propertyField.Attribute("Type")?.Value;
            return chType == "Choice";
        }

        /// <summary>
        /// Fills the resolved conditional type and name from the XML values when the UI lookup left
        /// them empty.
        /// </summary>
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
        /// Sorts the children of each Struct by their numeric Order. A missing or non-numeric Order
        /// counts as 0. When two children share an Order, only the first is kept, so orders
        /// "2","1","1" leave the first "1" child then the "2" child. Only Struct values that are
        /// List&lt;object&gt; are replaced.
        /// </summary>
        private static void OrderProperties(List<object> props)
        {
            if (props != null)
            {
                for (int propIndex = 0; propIndex < props.Count; propIndex++)
                {
                    var prop = props[propIndex] as Dictionary<string, object>;
                    if (prop["Type"]?.ToString()?.ToUpperInvariant() == "STRUCT")
                    {
                        List<object> lstresult = new List<object>();
                        Dictionary<int, object> orderDictionary = new Dictionary<int, object>();
                        var chilitems = prop["Value"] as List<object>;
                        if (chilitems != null)
                        {
                            for (int i = 0; i < chilitems.Count; i++)
                            {
                                var items = chilitems[i] as Dictionary<string, object>;
                                int index = 0;
                                int.TryParse(items["Order"]?.ToString(), out index);
                                if (!orderDictionary.ContainsKey(index))
                                {
                                    orderDictionary.Add(index, items);
                                }
                            }

                            foreach (KeyValuePair<int, object> item in orderDictionary.OrderBy(key => key.Key).ToList())
                            {
                                lstresult.Add(item.Value);
                            }

                            prop["Value"] = lstresult;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the text of an element whose StringID is found in the language table and
        /// removes the StringID attribute in every case, so the later visits caused by the repeated
        /// Descendants walks change nothing more. An ID missing from the table keeps the original
        /// text.
        /// </summary>
        private static void Process1NodeLang(XElement xe, Dictionary<string, string> langInfo)
        {
            XAttribute Attr = xe.Attribute("StringID");

            if (!string.IsNullOrEmpty(Attr?.Value))
            {
                string nval;

                if (langInfo.TryGetValue(Attr.Value, out nval))
                {
                    xe.Value = nval;
                }

                Attr.Remove();
            }

            foreach (XElement children in xe.Descendants())
            {
                Process1NodeLang(children, langInfo);
            }
        }

        /// <summary>
        /// A condition holds when its Value equals the property value ignoring case; a null
        /// condition or missing Value matches only a null property value.
        /// </summary>
        private static bool PropertconditionEvaluation(XElement condition, string propertyValue)
        {
            return string.Equals(propertyValue, condition?.Attribute("Value")?.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fills empty conditional name and type first so the removal below looks for the name the
        /// descriptor will be added under.
        /// </summary>
        private static void PropertyCheck(ref List<object> props, bool isConditionSatisfied, string propName, string propType, string conditionalDefaultValue, ref string conditionalType, ref string conditionName)
        {
            NullCheckForPropertType(propName, propType, ref conditionalType, ref conditionName);
            if (isConditionSatisfied)
            {
                RemoveDriverPropertyFromList(conditionalDefaultValue, conditionName, ref props);
            }
        }

        private static string PropertyXpathValue(XElement parentNode)
        {
            var xpathValue = string.Empty;
            if ((parentNode != null) && (parentNode.Name.ToString() == "Property"))
            {
                var value = parentNode.Attribute("Name").Value;
                xpathValue = FormattableString.Invariant($"Property[@Name =\"{value}\"]/");
            }

            return xpathValue;
        }

        /// <summary>
        /// Expands conditions nested under a conditional driver property, comparing each with that
        /// property's own Default.
        /// </summary>
        private static void RecursivePropertyCondition(XElement element, List<object> props, string name, XElement conProperty, string conditionalDefaultValue)
        {
            var childConditions = conProperty.Elements("Condition");
            var propertyDefaultValue = conProperty?.Element("Default") == null ? string.Empty : conProperty?.Element("Default")?.Value;
            if (childConditions != null && childConditions.Any())
            {
                foreach (var condition in childConditions)
                {
                    AddDriverSpecficConditionalProperty(element, conditionalDefaultValue, props, name, condition, propertyDefaultValue);
                }
            }
        }

        private static string RecursiveXpath(XElement prop, string newXpath, string name)
        {
            XElement parentProp = prop?.Parent;
            if (parentProp == null)
            {
                return newXpath;
            }

            if ((parentProp != null) && parentProp.Name.ToString().Equals("Property", StringComparison.OrdinalIgnoreCase) && parentProp.Attribute("Name").Value.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return FormattableString.Invariant($"{ParentXpathValue}{"/"}{newXpath}");
            }
            else
            {
                string condition = ConditionXpathValue(parentProp);
                string property = PropertyXpathValue(parentProp);
                newXpath = (string.IsNullOrEmpty(condition) ? property : condition) + newXpath;
                return RecursiveXpath(parentProp, newXpath, name);
            }
        }

        /// <summary>
        /// Removes the first descriptor in props whose Name matches exactly, so a satisfied
        /// condition can re-add it.
        /// </summary>
        private static void RemoveDriverPropertyFromList(string conditionalDefaultValue, string conditionName, ref List<object> props)
        {
            object removeItem = null;
            if (props == null || !props.Any())
            {
                return;
            }

            foreach (var childitem in props)
            {
                var item = childitem as Dictionary<string, object>;
                if (item["Name"].ToString() == conditionName)
                {
                    removeItem = item;
                    break;
                }
            }

            if (removeItem != null)
            {
                props.Remove(removeItem);
            }
        }

        /// <summary>
        /// Removes the first shared group child whose Name matches exactly; an empty or null
        /// collection leaves nothing to do.
        /// </summary>
        private static void RemovePropertyFromList(string conditionalDefaultValue, string conditionName)
        {
            object removeItem = null;
            if (XmlEquipmentGroupInfo.ChildItems == null || !XmlEquipmentGroupInfo.ChildItems.Any())
            {
                return;
            }

            foreach (var childitem in XmlEquipmentGroupInfo.ChildItems)
            {
                var item = childitem as Dictionary<string, object>;
                if (item["Name"].ToString() == conditionName)
                {
                    removeItem = item;
                    break;
                }
            }

            if (removeItem != null)
            {
                XmlEquipmentGroupInfo.ChildItems.Remove(removeItem);
            }
        }

        /// <summary>
        /// Tags only the last descriptor, and only when it has no BaseType yet, so the first
        /// caller's type stays.
        /// </summary>
        private static void SetBaseType(List<object> props, string type)
        {
            var lastProperty = (props?.LastOrDefault()) as Dictionary<string, object>;
            if (lastProperty != null && IsBaseTypeExist(lastProperty))
            {
                lastProperty.Add("BaseType", type);
            }
        }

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

        private static void SetXpathForDriverConditionList(XElement conProperty, string parentXpath, bool isConditionSatisfied, Dictionary<string, object> lastProperty)
        {
            var xpathValue = string.Empty;
            if (!string.IsNullOrEmpty(parentXpath))
            {
                var name = conProperty.Attribute("Name").Value;
                var property = string.Empty;
                property = FormattableString.Invariant($"Property[@Name=\"{name}\"]");
                xpathValue = FormattableString.Invariant($"{parentXpath}{property}");
            }

            if (lastProperty != null)
            {
                object existingXPath;
                if (lastProperty.TryGetValue("XPathValue", out existingXPath))
                {
                    if (isConditionSatisfied)
                    {
                        lastProperty["XPathValue"] = xpathValue;
                    }
                }
                else
                {
                    lastProperty.Add("XPathValue", xpathValue);
                }
            }
        }

        /// <summary>
        /// Attaches the rebuilt path to the last affected descriptor, or to the newest group child
        /// when that descriptor is a Struct.
        /// </summary>
        private static void SetXpathForDriverProperty(XElement prop, XElement condition, string xpathValue, IList<IDictionary<string, object>> affectedProperties, bool isConditionSatisfied)
        {
            Dictionary<string, object> lastProperty = GetLastPropertyNode(affectedProperties);
            SetXpathForDriverConditionList(prop, xpathValue, isConditionSatisfied, lastProperty);
        }

        private static void SetXpathForDriverPropertyList(XElement conProperty, XElement condition, string parentXpath, bool isConditionSatisfied, Dictionary<string, object> lastProperty)
        {
            var xpathValue = string.Empty;
            if (!string.IsNullOrEmpty(parentXpath))
            {
                var value = condition.Attribute("Value").Value;
                var name = conProperty.Attribute("Name").Value;
                string childXpath = string.Empty;
                childXpath = FormattableString.Invariant($"/Condition[@Value=\"{value}\"]/Property[@Name=\"{name}\"]");
                xpathValue = FormattableString.Invariant($"{parentXpath}{childXpath}");
            }

            if (lastProperty != null)
            {
                object existingXPath;
                if (lastProperty.TryGetValue("XPathValue", out existingXPath))
                {
                    if (isConditionSatisfied)
                    {
                        lastProperty["XPathValue"] = xpathValue;
                    }
                }
                else
                {
                    lastProperty.Add("XPathValue", xpathValue);
                }
            }
        }

        private static void SetXpathForParentProperty(string propertyName, List<object> props)
        {
            ParentXpathValue = string.Empty;

            const string path = "PropertyInfo/Property[@Name=\"{0}\"]";
            ParentXpathValue = FormattableString.Invariant($"{string.Format(CultureInfo.InvariantCulture, path, propertyName)}");

            var lastProperty = GetLastPropertyNode(props);

            object existingXPath;
            if (lastProperty != null && !lastProperty.TryGetValue("XPathValue", out existingXPath))
            {
                lastProperty.Add("XPathValue", ParentXpathValue);
            }
        }

        /// <summary>
        /// Attaches a condition-relative XPath to the last entry of a property or child list.
        /// </summary>
        private static void SetXpathForProperty(XElement conProperty, XElement condition, string parentXpath, List<object> props, bool isConditionSatisfied)
        {
            Dictionary<string, object> lastProperty = GetLastPropertyNode(props);

            SetXpathForDriverPropertyList(conProperty, condition, parentXpath, isConditionSatisfied, lastProperty);
        }
        /// <summary>
        /// The language file is fileBase plus langExt, e.g. "dir\X." plus L gives "dir\X.L". A file
        /// that cannot be loaded gives a null document, and conversion still runs with an empty
        /// table.
        /// </summary>
        private static string XDocLangConversion(string xContent, string fileBase, string langExt)
        {
            XPathDocument rDoc;

            try
            {
                rDoc = new XPathDocument(fileBase + langExt);
            }
            catch
            {
                rDoc = null;
            }

            return XDocLangConversion(xContent, rDoc);
        }
        /// <summary>
        /// Builds an ID-to-text table from /StringResource/String, ignoring blank IDs and keeping
        /// the first text for a repeated ID. Each element of the content is then processed. Any
        /// failure, including content that does not parse, returns an empty string, which callers
        /// treat as no conversion.
        /// </summary>
        private static string XDocLangConversion(string xContent, XPathDocument langDoc)
        {
            try
            {
                var langInfo = new Dictionary<string, string>();
                if (langDoc != null)
                {
                    foreach (XPathNavigator item in langDoc.CreateNavigator().Select(@"/StringResource/String"))
                    {
                        var id = item.GetAttribute("ID", string.Empty);
                        if (!string.IsNullOrWhiteSpace(id) && (!langInfo.ContainsKey(id)))
                        {
                            langInfo.Add(id, item.Value);
                        }
                    }
                }

                XDocument xDoc = XDocument.Parse(xContent);
                foreach (var xe in xDoc.Descendants())
                {
                    Process1NodeLang(xe, langInfo);
                }

                return xDoc.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a navigator over a translated copy of the node, leaving the cached original
        /// unchanged. It returns null when either the base path or the language is empty, or when
        /// conversion yields nothing.
        /// </summary>
        private static XPathNavigator XDocLangConversionNode(XPathNavigator xContent, string fileBase, string langExt)
        {
            if (string.IsNullOrEmpty(fileBase) || string.IsNullOrEmpty(langExt))
            {
                return null;
            }

            var result = XDocLangConversion(xContent.OuterXml, fileBase, langExt);
            if (string.IsNullOrEmpty(result))
            {
                return null;
            }

            using (StringReader reader = new StringReader(result))
            {
                XPathDocument rstDoc = new XPathDocument(reader);
                XPathNavigator rstXPath = rstDoc.CreateNavigator();
                // The new document's navigator starts at the document root; moving to its element
                // restores the position of the original node so relative queries such as
                // Identity/DisplayName/text() still work.
                rstXPath.MoveToChild(XPathNodeType.Element);
                return rstXPath;
            }
        }

        /// <summary>
        /// Runs a query against a node in one of three modes: an EXPRESSION: prefix evaluates and
        /// returns the value's text, a LIST: prefix returns the matches' values as List/Element
        /// markup, and any other query returns its first match. A null root or no match gives an
        /// empty string.
        /// </summary>
        private static string XPathQuery(XPathNavigator root, string query)
        {
            if (root == null)
            {
                return string.Empty;
            }

            if (query.StartsWith(cmdexpression, StringComparison.Ordinal))
            {
                return root.Evaluate(query.Substring(cmdexpression.Length)).ToString();
            }

            if (query.StartsWith(cmdlist, StringComparison.Ordinal))
            {
                query = query.Substring(cmdlist.Length);
                var nodes = root.Select(query);
                if (nodes.Count > 0)
                {
                    return new XElement("List", nodes.Cast<XPathNavigator>().Select(p => new XElement(XName.Get("Element"), p.Value))).ToString();
                }

                return string.Empty;
            }

            var node = root.SelectSingleNode(query);
            if (node == null)
            {
                return string.Empty;
            }

            // Attribute and text matches return their value; any other node returns its full
            // markup.
            if (node.NodeType == XPathNodeType.Attribute || node.NodeType == XPathNodeType.Text)
            {
                return node.Value;
            }

            return node.OuterXml;
        }
        #endregion
    }
}
