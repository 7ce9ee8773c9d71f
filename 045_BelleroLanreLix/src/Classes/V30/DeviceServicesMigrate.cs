/*
 * Rebuilds the project's drivers and equipment from the I/O manager's XML. For each Equipment
 * element under each Driver element, Migrate looks up the connection with the same name to get the
 * interface (port) name. It then either creates a driver for that internal name and port, copying
 * the driver-level properties from the XML, or adds one equipment to the driver that already has
 * that pair. Each equipment's properties, including children of collection properties, are then
 * filled from Property elements matched by name regardless of ASCII case and parsed by type.
 * Equipment renames are recorded in Utility's list, which is cleared at the start of each run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.XPath;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.ScriptServices.Services.Helper;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// This class contains methods for migrate Device Services
    /// </summary>
    class DeviceServicesMigrate : IDeviceServicesMigrate
    {

        #region Fields

        /// <summary>
        /// The project's driver service reached through this is where drivers and equipment are
        /// created and then read back by ID.
        /// </summary>
        private readonly IDomainLayer _domainLayer;
        /// <summary>
        /// Supplies the connection reader and the I/O manager reader that Migrate queries for XML.
        /// </summary>
        private readonly IServiceLocator _serviceLocator;
        /// <summary>
        /// Interface names are fixed up by substring: the first key contained in the name is
        /// replaced everywhere in it, case-sensitively, so "ETHERNET_1" becomes "Ethernet_1" before
        /// driver lookup and creation.
        /// </summary>
        private static readonly Dictionary<string, string> OverrideInterfaceNames = new Dictionary<string, string>
           {
               {"ETHERNET", "Ethernet" }
           };

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceServicesMigrate"/> class.
        /// </summary>
        /// <param name="domainLayer">The domain layer.</param>
        /// <param name="serviceLocator">The service locator.</param>
        public DeviceServicesMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
        }

        #endregion Constructors

        #region IMigrateService METHODS

        /// <summary>
        /// Migrates this instance.
        /// </summary>
        public void Migrate()
        {
            // Clears renames left from any earlier run, so the list holds only the pairs added by
            // this Migrate call.
            Utility.ClearEquipemntList();

            Helper.ReportProgress(19, "Migrating Devices...");
            var ConnectionService = _serviceLocator.Resolve<IConnectionServiceReader>();
            // Only Driver elements at this absolute path are migrated.
            var driverNodes = _serviceLocator.Resolve<IIoManagerServiceReader>().ServiceXmlNavigator.Select("/SoImagine/Project/Services/IOManager/Driver");
            foreach (XPathNavigator driverNode in driverNodes)
            {
                // Null when the Driver element has no InternalName property; it is then used as-is
                // for both driver lookup and AddDriver.
                string driverInternalName = driverNode.SelectSingleNode("Property[@ID='InternalName']")?.Value;
                var equipmentNodes = driverNode.Select("Equipment");
                foreach (XPathNavigator equipmentNode in equipmentNodes)
                {
                    var equipmentName = equipmentNode.SelectSingleNode("Property[@ID='Name']")?.Value;
                    // Stays empty when the equipment has no name, so the first connection lookup
                    // searches for a connection named ''.
                    var equipmentNameUpdated = string.Empty;
                    var equipmentInternalName = equipmentNode.SelectSingleNode("Property[@ID='InternalName']")?.Value;

                    if (!string.IsNullOrEmpty(equipmentName))
                    {
                        equipmentNameUpdated = NameValidationHelper.EquipmentRenameForInvalidCharacters(equipmentName);
                        if (equipmentNameUpdated != equipmentName)
                        {
                            // Only names that the sanitizer actually changed are recorded, as
                            // original-to-new pairs.
                            Utility.AddEquipemntList(equipmentName, equipmentNameUpdated);
                        }
                    }
                    // The sanitized name is tried first and the original name is the fallback;
                    // ToXPathLiteral keeps any quotes in the name from breaking the query.
                    string interfaceName = ConnectionService.ServiceXmlNavigator
                                           .SelectSingleNode("/SoImagine/Services/Connections/Connection[Property[@ID='Name']/text()=" + ToXPathLiteral(equipmentNameUpdated) + "]/Property[@ID='Interface']")?.Value;

                    if (interfaceName == null)
                    {
                        interfaceName = ConnectionService.ServiceXmlNavigator
                       .SelectSingleNode("/SoImagine/Services/Connections/Connection[Property[@ID='Name']/text()=" + ToXPathLiteral(equipmentName) + "]/Property[@ID='Interface']")?.Value;

                    }

                    // Equipment with no matching connection gets no driver and no equipment,
                    // although its rename may already be recorded.
                    if (interfaceName != null)
                    {
                        var key = OverrideInterfaceNames.Keys.FirstOrDefault(x => interfaceName.Contains(x));
                        if (key != null)
                        {
                            interfaceName = interfaceName.Replace(key, OverrideInterfaceNames[key]);
                        }

                        // Drivers are shared per internal name and port pair, so later equipment
                        // with the same pair is added to this driver rather than creating a new
                        // one.
                        var driver = _domainLayer.ProjectService.DriverService.Drivers.FirstOrDefault(x => x.InternalName == driverInternalName &&
                        x.PortName == interfaceName);

                        int equipmentId;

                        if (driver == null)
                        {

                            // A new driver starts with one equipment, whose ID becomes the target
                            // below. Driver-level XML properties are copied only here, so a later
                            // Driver element with the same internal name and port has its driver
                            // properties ignored.
                            int driverID = _domainLayer.ProjectService.DriverService.AddDriver(driverInternalName, string.Empty, equipmentInternalName, interfaceName);
                            driver = _domainLayer.ProjectService.DriverService.Drivers.First(x => x.ID == driverID);

                            equipmentId = driver.Equipments.First().ID;
                            foreach (XPathNavigator driverProperty in driverNode.Select("Property"))
                            {
                                // The ID attribute names the driver property; XML properties with
                                // no matching driver property are skipped.
                                var propertyId = driverProperty.GetAttribute("ID", string.Empty);

                                var driverPropertyObject = driver.Properties.FirstOrDefault(x => x.Name == propertyId);
                                var propertyDescriptor = driver.Properties.FirstOrDefault(x => x.Name == propertyId);
                                if (driverPropertyObject != null)
                                {
                                    if (driverPropertyObject.Type == "Enum")
                                    {
                                        int enumIndex = 0;
                                        // Numeric text is taken as the enum value directly, e.g.
                                        // "2" sets 2.
                                        if (int.TryParse(driverProperty.Value, out enumIndex))
                                            driver.Properties[propertyId] = enumIndex;
                                        else
                                        {
                                            var enumValue = driverPropertyObject.Value as EnumValue;
                                            if (enumValue != null)
                                            {
                                                // Otherwise the text must equal an item's display
                                                // text exactly, case included.
                                                if (enumValue.EnumItems.Any(x => x.DisplayText == driverProperty.Value))
                                                {
                                                    var enumValueItem = enumValue.EnumItems.First(x => x.DisplayText == driverProperty.Value);
                                                    if (enumValueItem != null)
                                                        driver.Properties[propertyId] = enumValueItem.Value;
                                                }
                                                else
                                                {

                                                    // Text that matches no item is handled only for VCC
                                                    // and Flow; any other enum property keeps its
                                                    // current value.
                                                    var enumValueItem = enumValue.EnumItems.FirstOrDefault();
                                                    // VCC goes to SetDriverVCCProperty only when the
                                                    // first item's value text is not "NONE"; otherwise
                                                    // it falls through to the Flow check, which does not
                                                    // apply, so nothing changes.
                                                    if (propertyId == "VCC" && enumValue.EnumItems.FirstOrDefault().Value.ToString() != "NONE")
                                                    {
                                                        SetDriverVCCProperty(enumValueItem, driver, driverProperty.Value);
                                                        continue;
                                                    }
                                                    if (propertyId == "Flow")
                                                    {
                                                        SetDriverFlowProperty(enumValueItem, driver, driverProperty.Value);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        object propertyValue;
                                        try
                                        {
                                            // The XML text is converted to int, bool or string
                                            // according to GetPropertyType; text that fails
                                            // conversion with a FormatException, such as "abc" for
                                            // an Int, leaves the property unchanged.
                                            propertyValue = driverProperty.ValueAs(GetPropertyType(driverPropertyObject?.Type));
                                        }
                                        catch (FormatException)
                                        {
                                            propertyValue = null;
                                        }
                                        if (propertyValue != null)
                                        {
                                            driver.Properties[propertyId] = propertyValue;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An existing driver gets exactly one new equipment; if no ID comes
                            // back, FirstOrDefault yields 0.
                            equipmentId = _domainLayer.ProjectService.DriverService.AddEquipment(driver.ID, 1).FirstOrDefault();
                        }

                        // An ID of 0 is treated as "no equipment", and property filling is
                        // skipped.
                        if (equipmentId != default(int))
                        {
                            var equipment = driver.Equipments.First(x => x.ID == equipmentId);
                            // The name is read again from the Name property and sanitized again,
                            // rather than reusing equipmentNameUpdated.
                            equipment.Name = NameValidationHelper.EquipmentRenameForInvalidCharacters(equipmentNode.GetStringValueFromProperty("Name"));
                            foreach (var property in equipment.Properties)
                            {
                                // Leaf properties are read from the XML by their own name.
                                // Collection properties are read by each child's name, so child
                                // values come from Property elements directly under the Equipment
                                // element, not from nested ones.
                                if (!property.Children.Any())
                                {
                                    UpdateEquipmentPropertyValue(equipmentNode, equipment, property.Name, string.Empty);
                                    continue;
                                }

                                foreach (var prop in property.Children)
                                {
                                    UpdateEquipmentPropertyValue(equipmentNode, equipment, property.Name, prop.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion IMigrateService METHODS

        #region Private methods
        /// <summary>
        /// Builds an XPath string literal that is safe for any quote characters in the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string ToXPathLiteral(string value)
        {
            // A null value becomes the empty literal, so the query still parses.
            if (value == null)
                return "''";
            // XPath 1.0 literals cannot escape quotes, so a delimiter absent from the value is
            // chosen; "O'Brien" becomes "O'Brien" in double quotes.
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            // With both quote kinds present, each apostrophe is cut out and rejoined as a
            // double-quoted piece: a'b"c becomes concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Query to match case insansative name with the with property id
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private string GenerateIgnoreCasePropertyQuery(string propertyName)
        {
            // translate lowers only ASCII A-Z in the attribute, and the name is lowered too, so
            // "BaudRate" matches ID="BAUDRATE".
            return "Property[translate(@ID, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')='" + propertyName.ToLower() + "']";
        }
        /// <summary>
        /// Maps model type names to the CLR type used by ValueAs. Enum is read as int, and any
        /// other name, including null, is read as string.
        /// </summary>
        private Type GetPropertyType(string typeName)
        {
            switch (typeName)
            {
                case "Int":
                case "Enum":
                case "IntProperty":
                    return typeof(int);
                case "Bool":
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Sets Equipment Properties
        /// </summary>
        /// <param name="equipmentNavigator">The equipment navigator.</param>
        /// <param name="equipment">The equipment.</param>
        /// <param name="parentNodeName">Name of the parent node.</param>
        /// <param name="propertyName">Name of the property.</param>
        private void UpdateEquipmentPropertyValue(XPathNavigator equipmentNavigator, IEquipment equipment,
            string parentNodeName, string propertyName)
        {
            Bellero.SharedInterfaces.Interfaces.IProperty nodeProperty;
            // A non-empty child name selects a child of a collection property; otherwise
            // parentNodeName names a top-level property.
            if (!string.IsNullOrEmpty(propertyName))
            {
                // The parent must be a PropertyCollectionCore that contains the child; otherwise
                // the method returns without changes.
                var node = equipment.Properties[parentNodeName] as PropertyCollectionCore;
                nodeProperty = node?.Children.FirstOrDefault(x => x.Name == propertyName);
                if (nodeProperty == null)
                    return;
                // The XML is searched by the child's name alone; the parent name plays no part in
                // the lookup.
                UpdateNodeProperty(nodeProperty, propertyName, equipmentNavigator);
                return;
            }
            nodeProperty = equipment.Properties.FirstOrDefault(x => x.Name == parentNodeName);

            if (nodeProperty == null)
                return;
            UpdateNodeProperty(nodeProperty, parentNodeName, equipmentNavigator);
        }

        /// <summary>
        /// Updates Node Property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyNavigator">The property navigator.</param>
        private void UpdateNodeProperty(Bellero.SharedInterfaces.Interfaces.IProperty property, string propertyName,
            XPathNavigator propertyNavigator)
        {
            // Properties of any other type are left untouched.
            switch (property.Type)
            {
                case "String":
                    var value = GetStringValue(propertyNavigator, propertyName);
                    // A missing or empty node keeps the existing value, because GetStringValue
                    // returns null or empty in those cases.
                    if (!string.IsNullOrEmpty(value))
                        property.Value = new StringValue(value);
                    break;

                case "Int":
                    var intValue = GetNullableIntValue(propertyNavigator, propertyName);
                    // Missing or non-integer text keeps the existing value.
                    if (intValue != null)
                        property.Value = new IntValue(intValue.Value);
                    break;

                case "Bool":
                    // Always assigns: a missing or unrecognized value becomes false, overwriting
                    // any existing true.
                    property.Value = new BoolValue(GetBoolValue(propertyNavigator, propertyName));
                    break;

                case "Enum":
                    // A numeric value is used as the enum value with the existing items. This and
                    // the lookup below cast the current Value to EnumValue.
                    var tableStyle = GetNullableIntValue(propertyNavigator, propertyName);

                    if (tableStyle != null)
                        property.Value = new EnumValue(tableStyle.Value, ((EnumValue)property.Value).EnumItems);
                    else
                    {
                        // Otherwise the text is compared with each item's localization key or
                        // display text; the first match wins, and no match keeps the value.
                        var valueStr = GetStringValue(propertyNavigator, propertyName);
                        foreach (var enumValueItem in ((EnumValue)property.Value).EnumItems)
                        {
                            if (enumValueItem.LocalizationKey != null && enumValueItem.LocalizationKey.Equals(valueStr) ||
                                enumValueItem.DisplayText != null && enumValueItem.DisplayText.Equals(valueStr))
                            {
                                property.Value = new EnumValue(enumValueItem.Value,
                                    ((EnumValue)property.Value).EnumItems);
                                break;
                            }
                        }
                    }
                    break;

            }
        }

        private static void SetDriverFlowProperty(Bellero.SharedInterfaces.Interfaces.IEnumValueItem item, IDriver driver, string displayText)
        {
            // Null-conditional reads give null when the driver has no properties or no Flow entry.
            var propertyValue = driver.Properties?.FirstOrDefault(x => x.Name == "Flow")?.Value;
            EnumValue enumValue = propertyValue as EnumValue;
            // If the display text matches an existing Flow item, the Flow driver property is set
            // to that item's value. If nothing matches, the Flow value is
            // replaced with a single item of value -1 that carries the old text, so the text is
            // kept.
            if (enumValue?.EnumItems?.Any(x => x.DisplayText.Equals(displayText)) == true)
            {
                var newValue = enumValue.EnumItems?.FirstOrDefault(x => x.DisplayText.Equals(displayText));
                driver.Properties["Flow"] = newValue.Value;
            }
            else
            {
                enumValue.Data = -1;
                enumValue.EnumItems = new List<EnumValueItem>
                {
                    new EnumValueItem(-1, displayText, null)
                };
            }
        }

        private static void SetDriverVCCProperty(Bellero.SharedInterfaces.Interfaces.IEnumValueItem item, IDriver driver, string displayText)
        {
            // A fixed list is built on each call, numbered by position: "RI" = 0 and "VCC" = 1.
            List<EnumValueItem> enumItems = new List<EnumValueItem>();
            var colors = new[]
                {
                    "RI", "VCC"
                };
            int i = 0;
            foreach (string colorName in colors)
            {
                var enumItem = new EnumValueItem(i++, colorName, null);
                enumItems.Add(enumItem);
            }

            // Exact, case-sensitive match: "VCC" sets the property to 1, while any text outside
            // the list leaves it unchanged.
            var enumValue = enumItems?.FirstOrDefault(x => x.DisplayText.Equals(displayText));

            if (enumValue != null)
                driver.Properties["VCC"] = enumValue.Value;
        }

        private bool GetBoolValue(XPathNavigator propertyNavigator, string propertyName)
        {
            // The lookup ignores ASCII case, as in all three value readers.
            var valueNode = propertyNavigator?.SelectSingleNode(GenerateIgnoreCasePropertyQuery(propertyName));

            var value = (bool?)null;
            if (!string.IsNullOrWhiteSpace(valueNode?.Value))
            {
                // bool.TryParse accepts "true" or "false" in any case, with surrounding
                // whitespace.
                if (bool.TryParse(valueNode.Value, out bool boolValue))
                    value = boolValue;
            }
            // Falls back to the integer reading, so only 1 gives true, and "0", "5" or a missing
            // node give false; the result is never null.
            return value ?? GetNullableIntValue(propertyNavigator, propertyName) == 1;
        }

        private int? GetNullableIntValue(XPathNavigator navigator, string propertyName)
        {
            var valueNode = navigator?.SelectSingleNode(GenerateIgnoreCasePropertyQuery(propertyName));
            int? value = null;
            // A missing node, a blank value or a non-integer gives null: "9600" gives 9600, while
            // "9.6" gives null.
            if (!string.IsNullOrWhiteSpace(valueNode?.Value))
            {
                if (int.TryParse(valueNode.Value, out int intValue))
                    value = intValue;
            }
            return value;
        }

        private string GetStringValue(XPathNavigator navigator, string propertyName)
        {
            // A null navigator gives an empty string, but a missing node gives null. String
            // callers treat both alike through IsNullOrEmpty, and enum matching finds no item for
            // either.
            if (navigator == null)
                return string.Empty;
            var value = navigator.SelectSingleNode(GenerateIgnoreCasePropertyQuery(propertyName));
            return value != null ? value.Value : null;
        }

        #endregion Private methods
    }
}
