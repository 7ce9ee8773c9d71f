using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Device
{
    /// <summary>
    /// The device-related properties factory.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interfaces.Device.IDevicePropertyFactory" />
    internal class DevicePropertyFactory : IDevicePropertyFactory
    {
        /// <summary>
        /// The property factory
        /// </summary>
        private IPropertyFactory _propertyFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePropertyFactory"/> class.
        /// </summary>
        /// <param name="propertyFactory">The property factory.</param>
        /// <exception cref="System.ArgumentNullException">propertyFactory</exception>
        public DevicePropertyFactory(IPropertyFactory propertyFactory)
        {
            if (propertyFactory == null)
            {
                throw new System.ArgumentNullException("propertyFactory");
            }

            _propertyFactory = propertyFactory;
        }

        /// <summary>
        /// Gets the checksum properties.
        /// </summary>
        /// <param name="checksumDictionary">The checksum dictionary.</param>
        /// <returns></returns>
        public IList<IProperty> GetChecksumProperties(IDictionary<string, string> checksumDictionary)
        {
            // A null dictionary throws when enumerated. An empty one yields a Properties list with
            // no entries.
            var checksumPropObjList = new List<object>();
            foreach (var item in checksumDictionary)
            {
                // Each entry becomes one String property. For example {"A": "x"} gives Name "A",
                // Type "String", Value "x". Values are never parsed as numbers.
                var checksumPropObj = new Dictionary<string, object>();
                checksumPropObj.Add("Name", item.Key);
                checksumPropObj.Add("Type", "String");
                checksumPropObj.Add("Value", item.Value);
                checksumPropObjList.Add(checksumPropObj);
            }

            var data = new Dictionary<string, object>();
            // The "Properties" key is the shape the shared property factory reads.
            data.Add("Properties", checksumPropObjList);

            return _propertyFactory.GetPropertiesFromData(data);
        }

        /// <summary>
        /// Gets the device address property.
        /// </summary>
        /// <param name="navNode">The nav node.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="condtionProperties">The condtion properties.</param>
        /// <returns></returns>
        public IProperty GetDeviceAddressProperty(XPathNavigator navNode, VariableTypes dataType, out IDictionary<string, string> condtionProperties)
        {
            var allConditionalProperties = new Dictionary<string, ISet<string>>();
            if (!string.IsNullOrEmpty(dataType.ToString()))
            {
                // Configuration nodes are matched by the enum name of dataType.
                var parsedXmlNavigator = this.ParseXmlAddressBasedOnType(navNode, dataType.ToString());
                if (parsedXmlNavigator == null)
                {
                    // When no Configuration lists this type, the DINT configuration is used as the
                    // fallback. If that is missing too, everything below sees null and the method
                    // returns null.
                    parsedXmlNavigator = this.ParseXmlAddressBasedOnType(navNode, "DINT");
                }

                // parsedXmlNavigator gets empty for Type = "BOOL"
                var properiesNode = parsedXmlNavigator?.SelectSingleNode("PropertyInfo");

                var itrProperty = properiesNode?.Select("Property");

                IList<IProperty> defaultProperties = new List<IProperty>();
                if (itrProperty != null)
                {
                    foreach (var property in itrProperty)
                    {
                        var propertyNode = property as XPathNavigator;
                        if (propertyNode?.SelectSingleNode("Default") != null)
                        {
                            // Only top-level properties that have a Default child are considered.
                            // Nested conditional properties are reached through recursion inside
                            // this call.
                            this.GetDefaultsPropertiesCollection(propertyNode, ref defaultProperties, allConditionalProperties, parsedXmlNavigator, propertyNode);
                        }
                    }
                }

                var uiLayoutNode = parsedXmlNavigator?.SelectSingleNode("UILayout");
                // Only properties named by a UILayout Field reach the result, and they come in
                // Field order. Without a UILayout the struct is built with no members.
                var defaultsPropertiesCollection = this.GetOrderedDefaultProperties(defaultProperties, uiLayoutNode);

                if (properiesNode != null)
                {
                    // Only parents that actually own conditional properties are reported. Their
                    // names are comma-joined, for example {"Mode": "Rate,Delay"}.
                    condtionProperties = allConditionalProperties.Where(c => c.Value.Any()).ToDictionary(c => c.Key, c => string.Join(",", c.Value));
                    // This is returned even when the ordered list is empty. Null is returned only
                    // when no PropertyInfo node exists.
                    return _propertyFactory.GetStructProperty("DeviceAddress", defaultsPropertiesCollection);
                }
            }

            condtionProperties = null;
            return null;
        }

        /// <summary>
        /// Gets the generated properties from a correct property collection like the prop dictionary you get from the DevicePropertyEvaluator.
        /// </summary>
        /// <param name="data">A dictionary containing all the properties in the format defined by the DevicePropertyAggregator.</param>
        /// <returns>A list with all <see cref="StructProperty"/>'s.</returns>
        public IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data)
        {
            return _propertyFactory.GetPropertiesFromData(data);
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="deviceXmlTypeName">Name of the device XML type.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public IProperty GetProperty(string propertyName, string deviceXmlTypeName, string defaultValue)
        {
            IProperty property = null;

            var propDict = new Dictionary<string, object>()
            {
                { "Name", propertyName }
            };

            // handle ints and hex
            if (deviceXmlTypeName == "Integer" || deviceXmlTypeName == "Hex" || deviceXmlTypeName == "Oct")
            {
                int iTemp;
                // A missing or non-numeric default parses to 0 instead of failing.
                int.TryParse(defaultValue, out iTemp);
                propDict.Add("Type", "Int");
                propDict.Add("Value", iTemp);
                property = _propertyFactory.GetProperty(propDict);

                // keep the display type in an additional property
                property.AddOrUpdateAdditionalProperty("DisplayType", deviceXmlTypeName == "Integer" ? "Int" : deviceXmlTypeName);
                return property;
            }

            // handle booleans
            if (deviceXmlTypeName == "Boolean")
            {
                bool bTemp;
                // A missing or unrecognised default becomes false.
                bool.TryParse(defaultValue, out bTemp);
                propDict.Add("Type", "Bool");
                propDict.Add("Value", bTemp);
            }
            else
            if (deviceXmlTypeName == "String" || deviceXmlTypeName == "DeviceIP")
            {
                propDict.Add("Type", "String");
                propDict.Add("Value", defaultValue);
            }

            // Any other type name, including "Enum", gives no Type entry, so the method returns
            // null and the caller adds nothing.
            if (propDict.ContainsKey("Type"))
            {
                property = _propertyFactory.GetProperty(propDict);
            }

            return property;
        }

        /// <summary>
        /// Gets the condition values.
        /// </summary>
        /// <param name="conditionValue">The condition value.</param>
        /// <returns></returns>
        private static string[] GetConditionValues(string conditionValue)
        {
            // Items are not trimmed. "1, 2" yields "1" and " 2", and " 2" never matches a default
            // of "2".
            var valueList = new[] { conditionValue };

            // A ',' indicates multiple values, that can be used to toggle a dependent property.
            if (conditionValue.Contains(","))
            {
                valueList = conditionValue.Split(',');
            }

            return valueList;
        }

        /// <summary>
        /// Adds the field property.
        /// </summary>
        /// <param name="prop">The property.</param>
        /// <param name="propName">Name of the property.</param>
        /// <returns></returns>
        private IProperty AddFieldProperty(XPathNavigator prop, string propName)
        {
            var propType = prop.GetAttribute("Type", string.Empty);
            string defaultValue, xmlType;

            // The layout control type decides the placeholder. UpDown and Choice become Int 0,
            // Check becomes false, and anything else becomes an empty string.
            switch (propType)
            {
                case "UpDown":
                case "Choice":
                    defaultValue = "0";
                    xmlType = "Integer";
                    break;
                case "Check":
                    defaultValue = "False";
                    xmlType = "Boolean";
                    break;
                default:
                    defaultValue = string.Empty;
                    xmlType = "String";
                    break;
            }

            return this.GetProperty(propName, xmlType, defaultValue);
        }

        /// <summary>
        /// Create Editable Property.
        /// </summary>
        /// <param name="propertyNode">The property node.</param>
        /// <param name="defaults">The defaults.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultNode">The default node.</param>
        /// <param name="typeName">Name of the type.</param>
        private void CreateEditableProperty(XPathNavigator propertyNode, IList<IProperty> defaults, string propertyName, XPathNavigator defaultNode, string typeName)
        {
            bool isReadOnly = false;
            // A missing or unparsable ReadOnly attribute counts as false, so such properties are
            // editable. Read-only properties are left out of the defaults entirely.
            bool.TryParse(propertyNode.GetAttribute("ReadOnly", string.Empty), out isReadOnly);
            if (!isReadOnly)
            {
                var propertyDefaultValue = string.Empty;
                if (defaultNode != null)
                {
                    // Without a Default node the value parses as 0 or false, or stays an empty
                    // string.
                    propertyDefaultValue = defaultNode.Value;
                }

                IProperty property = null;

                if ((property = this.GetProperty(propertyName, typeName, propertyDefaultValue)) != null)
                {
                    defaults.Add(property);
                }
            }
        }

        /// <summary>
        /// Creates the enum property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <param name="enumList">The enum list.</param>
        /// <returns></returns>
        private IProperty CreateEnumProperty(string name, int value, string type, IEnumerable<IEnumValueItem> enumList)
        {
            // The enum is built directly here rather than through the property factory.
            var property = new Property(name)
            {
                Type = type,
                Value = new EnumValue(value, enumList)
            };

            return property;
        }

        /// <summary>
        /// Gets the defaults properties collection.
        /// </summary>
        /// <param name="propertyNode">The property node.</param>
        /// <param name="defaults">The defaults.</param>
        /// <param name="condtionProperties">The condition properties.</param>
        /// <param name="parsedXmlNavigator">The parsed XML navigator.</param>
        /// <param name="node">The node.</param>
        private void GetDefaultsPropertiesCollection(XPathNavigator propertyNode, ref IList<IProperty> defaults, IDictionary<string, ISet<string>> condtionProperties, XPathNavigator parsedXmlNavigator, XPathNavigator node)
        {
            var propertyName = propertyNode.GetAttribute("Name", string.Empty);
            var defaultNode = propertyNode.SelectSingleNode("Default");

            // A nameless property and all of its nested properties are skipped.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            var ruleAsChoiceNode = propertyNode.SelectSingleNode("Rule[@Type = 'Choice']");
            string typeName = string.Empty;
            // For a Choice rule the enum property is already added at this point, and "Enum" comes
            // back as the type name.
            typeName = this.SetChoiceRuleTypeName(propertyNode, defaults, parsedXmlNavigator, propertyName, defaultNode, ruleAsChoiceNode, typeName);

            if (string.IsNullOrEmpty(typeName))
            {
                typeName = propertyNode.GetAttribute("Type", string.Empty);
            }

            if (string.IsNullOrEmpty(typeName))
            {
                return;
            }

            // An "Enum" type name makes GetProperty return null. That stops the choice property
            // from being added a second time.
            this.CreateEditableProperty(propertyNode, defaults, propertyName, defaultNode, typeName);

            // SelectDescendants matches Property nodes at any depth, not only direct children.
            var propertyNodeList = propertyNode.SelectDescendants("Property", string.Empty, false);
            if (!condtionProperties.TryGetValue(propertyName, out ISet<string> conditionalProperties))
            {
                // A set is created even if nothing depends on this property. The Where in
                // GetDeviceAddressProperty drops the empty ones later.
                condtionProperties[propertyName] = conditionalProperties = new HashSet<string>();
            }

            // Iterate through conditions
            foreach (var item in propertyNodeList)
            {
                var nodeItr = item as XPathNavigator;
                string conditionalPropertyName = string.Empty;
                if (nodeItr != null)
                {
                    conditionalPropertyName = nodeItr.GetAttribute("Name", string.Empty);
                    conditionalProperties.Add(conditionalPropertyName);
                    if (defaults.Any(property => property.Name == conditionalPropertyName))
                    {
                        // The clone keeps the child position so the navigator can come back after
                        // reading the parent's Value attribute.
                        var copyNode = nodeItr.Clone();

                        // set the current position to the parent node
                        if (!nodeItr.MoveToParent())
                        {
                            continue;
                        }

                        var conditionValue = nodeItr.GetAttribute("Value", string.Empty);
                        if (string.IsNullOrEmpty(conditionValue))
                        {
                            // With no condition value, nothing is removed and the child is not
                            // recursed into.
                            continue;
                        }

                        // Get all possible conditional values.
                        var valueList = GetConditionValues(conditionValue);
                        if (defaultNode == null)
                        {
                            // Without a Default node nothing can match, so the child is kept and
                            // is not recursed into.
                            continue;
                        }

                        // if one or more condition value matches the selection, remove conditional property.
                        if (!valueList.Any(c => c.Equals(defaultNode.Value, System.StringComparison.OrdinalIgnoreCase)))
                        {
                            continue;
                        }

                        var conditionalProperty = defaults.FirstOrDefault(p => p.Name == conditionalPropertyName);
                        // Additional properties are cleared before the property leaves the
                        // defaults list.
                        conditionalProperty.RemoveAdditionalProperties();
                        defaults.Remove(conditionalProperty);
                        // The navigator moves back to the conditional Property so the recursion
                        // below processes it and not its parent.
                        nodeItr.MoveTo(copyNode);
                    }

                    // The conditional property is evaluated again with its own Default and Rule.
                    // That can re-add it or add its own dependants.
                    this.GetDefaultsPropertiesCollection(nodeItr, ref defaults, condtionProperties, parsedXmlNavigator, node);
                }
            }
        }

        /// <summary>
        /// Gets the ordered default properties.
        /// </summary>
        /// <param name="defaultProperties">The default properties.</param>
        /// <param name="uiLayoutNode">The UI layout node.</param>
        /// <returns></returns>
        private List<IProperty> GetOrderedDefaultProperties(IList<IProperty> defaultProperties, XPathNavigator uiLayoutNode)
        {
            var result = new List<IProperty>();
            // Descendants are searched, so Fields nested at any depth are taken in document order.
            var uiFields = uiLayoutNode?.SelectDescendants("Field", string.Empty, false);
            if (uiFields == null)
            {
                return result;
            }

            foreach (var uiField in uiFields)
            {
                var propName = ((XPathNavigator)uiField).GetAttribute("Name", string.Empty);
                // Names match case-insensitively, and the first matching default wins.
                var orderedProp = defaultProperties.FirstOrDefault(p => p.Name.Equals(propName, System.StringComparison.OrdinalIgnoreCase));
                if (orderedProp != null)
                {
                    result.Add(orderedProp);
                }
                else
                {
                    // A field with no editable default still gets a typed placeholder.
                    // ReadonlyProp marks it so it can be told apart.
                    var createdProp = this.AddFieldProperty(((XPathNavigator)uiField), propName);
                    if (createdProp != null)
                    {
                        createdProp.AddOrUpdateAdditionalProperty("ReadonlyProp", true);
                        result.Add(createdProp);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the XML properties based on choice.
        /// </summary>
        /// <param name="parsedXmlNavigator">The parsed XML navigator.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        private IProperty GetXmlPropertiesBasedOnChoice(XPathNavigator parsedXmlNavigator, int defaultValue, string propertyName)
        {
            // Only the first UILayout/Fields node is used.
            var uiFieldItr = parsedXmlNavigator.Select("UILayout/Fields");
            uiFieldItr.MoveNext();
            var itr = uiFieldItr.Current.Select("Field[@Name='" + propertyName + "']");
            var enumList = new List<EnumValueItem>();

            while (itr.MoveNext())
            {
                var itemList = itr.Current?.SelectDescendants("Items", string.Empty, false);
                var dataItemList = itemList?.Current?.SelectDescendants("Item", string.Empty, false);
                if (dataItemList != null)
                {
                    foreach (XPathNavigator item in dataItemList)
                    {
                        var valueText = item.GetAttribute("Value", string.Empty);
                        var identityNode = item.SelectSingleNode("Identity");
                        var resourceKey = identityNode?.Value;
                        // A non-numeric Value becomes 0. A missing Identity leaves the resource
                        // key null.
                        int.TryParse(valueText, out var data);
                        enumList.Add(new EnumValueItem(data, resourceKey, null, null));
                    }
                }
            }

            // An enum property is returned even when no items were found.
            return this.CreateEnumProperty(propertyName, defaultValue, "Enum", enumList);
        }

        /// <summary>
        /// Parses the XML address based on type.
        /// </summary>
        /// <param name="navNode">The nav node.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        private XPathNavigator ParseXmlAddressBasedOnType(XPathNavigator navNode, string dataType)
        {
            // The path is absolute, so the navigator's current position does not affect which
            // configurations are searched.
            var configurationNodes = navNode.Select("/Address/Configuration");
            foreach (XPathNavigator configurationNode in configurationNodes)
            {
                // Type is a '|' separated list such as "INT|DINT". Matching is exact and
                // case-sensitive.
                var typeAttribute = configurationNode?.GetAttribute("Type", string.Empty)?.Split('|').ToArray();
                if (typeAttribute != null && typeAttribute.Contains(dataType))
                {
                    return configurationNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the type of the choice rule name.
        /// </summary>
        /// <param name="propertyNode">The property node.</param>
        /// <param name="defaults">The defaults.</param>
        /// <param name="parsedXmlNavigator">The parsed XML navigator.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultNode">The default node.</param>
        /// <param name="ruleAsChoiceNode">The rule as choice node.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        private string SetChoiceRuleTypeName(XPathNavigator propertyNode, IList<IProperty> defaults, XPathNavigator parsedXmlNavigator, string propertyName, XPathNavigator defaultNode, XPathNavigator ruleAsChoiceNode, string typeName)
        {
            if (ruleAsChoiceNode != null)
            {
                int defaultValue = 0;
                typeName = propertyNode.GetAttribute("Type", string.Empty);
                // The default is read only when the declared type is Integer. Otherwise the enum
                // starts at 0.
                if (typeName == "Integer" && defaultNode != null)
                {
                    int.TryParse(defaultNode.Value, out defaultValue);
                }

                var enumPropDinamicEnums = this.GetXmlPropertiesBasedOnChoice(parsedXmlNavigator, defaultValue, propertyName);
                if (enumPropDinamicEnums != null)
                {
                    defaults.Add(enumPropDinamicEnums);
                }

                // it is enum type as it is choice rule node.
                typeName = "Enum";
            }

            return typeName;
        }
    }
}
