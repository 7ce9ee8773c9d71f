/*
 * Turns a target's saved property tree into Lua source of the form "return { ... }". Generate
 * takes the "Properties" list from the target's save dictionary and edits it in place before
 * rendering: Ethernet address strings become integers, AutoLogoutTime is dropped when
 * EnableAutoLogout is present, a zero AutoLogoutNavigationID is replaced with the initial screen
 * ID, and the OPC settings node is expanded. Each node is a dictionary with "Name", "Type" and
 * "Value" keys, and a list under "Value" holds child nodes. Missing nodes are built from the
 * target's IProperty tree, with OpcSettingProperties picking out the OPC entries by name.
 * CreateValue then walks the edited tree recursively and uses FormatString for scalar values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    /// <summary>
    /// Generates the target config lua table
    /// </summary>
    internal sealed class TargetConfigLuaTableGenerator : AbstractLuaTableGenerator
    {
        /// <summary>
        /// Child names under an Ethernet node whose dotted-quad string values
        /// EthernetIPAddressConversion replaces with a packed integer.
        /// </summary>
        private readonly List<string> _ipAddressList = new List<string>(4) { "IPv4Address", "IPv4SubnetMask", "IPv4DefaultGateway", "DNSIPv4Address" };

        /// <summary>
        /// Generator type name
        /// </summary>
        protected override string GeneratorType
        {
            // Fixed name this generator reports for itself.
            get { return "TargetConfig"; }
        }

        /// <summary>
        /// Create target config lua table 
        /// </summary>
        /// <param name="source">services target od type  ITargetService</param>
        /// <param name="indent"></param>
        /// <returns></returns>
        public override string Generate(object source, int indent)
        {
            // Any source that is not an ITargetService, including null, ends in the
            // ArgumentNullException below.
            var target = source as ITargetService;
            if (target == null)
            {
                throw new ArgumentNullException("source");
            }
            var targetModel = target.Target;
            StringBuilder sb = new StringBuilder();
            // The "Target" entry must be a Dictionary<string, object>; any other type or a null
            // value skips to the throw at the end.
            var template = targetModel.GetSaveDictionary()["Target"] as Dictionary<string, object>;
            if (template != null)
            {
                // This list is edited in place by the five calls below, so rendering sees the
                // converted and added nodes.
                var propCount = template["Properties"] as IList<object>;
                EthernetIPAddressConversion(propCount, "Ethernet1");
                EthernetIPAddressConversion(propCount, "Ethernet2");
                RemoveAutoLogoutTimeInSecurityNode(propCount);
                SetAutoLogoutNavigationId(propCount, targetModel);
                AddOpcSettingsProperties(propCount, targetModel);
                // Example output for one string property at depth 1: "return {\n\tName = 'x',
                // \n}".
                sb.Append("return {\n");
                // IgnoredProperties is checked only against top-level names, after all edits;
                // nested nodes with those names are still written.
                CreateValue(propCount.OfType<IDictionary<string, object>>().Where(x => !target.IgnoredProperties.Contains(x["Name"] as string)).Cast<object>().ToList(), sb, 1);
                sb.Append("}");
                return sb.ToString();
            }
            // Reached when the save dictionary's "Target" entry is missing or not a
            // Dictionary<string, object>.
            throw new ArgumentNullException("Target Object does not contain target property");
        }

        /// <summary>
        /// Create key- value for lua value format 
        /// </summary>
        /// <param name="props"></param>
        /// <param name="sb"></param>
        /// <param name="indent"></param>
        private static void CreateValue(IList<object> props, StringBuilder sb, int indent)
        {
            // Items that are not dictionaries are skipped without output; each written entry
            // starts with one tab per indent level.
            foreach (IDictionary<string, object> pro in props.OfType<IDictionary<string, object>>())
            {
                for (int n = 0; n < indent; n++)
                {
                    sb.Append("\t");
                }
                // A list value becomes a nested Lua table, e.g. Ethernet1 = {\n\t\tIPv4Address =
                // 167880896, \n\t}, \n, with children one tab deeper.
                var valueList = pro["Value"] as IList<object>;
                if (valueList != null)
                {
                    sb.Append(string.Format("{0} = {{\n", pro["Name"]));
                    CreateValue(valueList, sb, indent + 1);

                    for (int n = 0; n < indent; n++)
                    {
                        sb.Append("\t");
                    }
                    sb.Append("}, \n");
                }
                else
                {
                    var dictValue = pro["Value"] as IDictionary<string, object>;
                    // A value that is neither a list nor a dictionary is a scalar and is written
                    // directly.
                    if (dictValue == null)
                    {
                        sb.Append(string.Format("{0} = {1}, \n", pro["Name"], FormatString(pro["Type"] as string, pro["Value"])));
                        continue;
                    }
                    //Verify if Binding property
                    //If Binding property found then don't add in Lua table
                    if (dictValue.ContainsKey("Type")
                        && !dictValue["Type"].Equals("Binding"))
                    {
                        sb.Append(string.Format("{0} = {1}, \n", pro["Name"], FormatString(pro["Type"] as string, pro["Value"])));
                    }
                }
            }
        }

        /// <summary>
        /// change value to support lua value format 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string FormatString(string type, object value)
        {
            // The node's own "Type" string decides the Lua spelling; only "String" and "Bool" get
            // special handling.
            switch (type)
            {
                case "String":
                    // A null or non-string value under type "String" breaks out and is rendered as
                    // nil.
                    string stringValue = value as string;
                    if (stringValue != null)
                    {
                        // Backslashes are doubled so Lua reads them literally. Single quotes and
                        // line breaks are escaped so the Lua string stays intact.
                        return "'" + stringValue.Replace("\\", @"\\").Replace("'", @"\'").Replace("\n", @"\n").Replace("\r", @"\r") + "'";
                    }
                    break;

                case "Bool":
                    // The value must be a boxed bool; any other object throws InvalidCastException
                    // here.
                    if ((bool)value)
                    {
                        return "true";
                    }
                    return "false";

                default:
                    // "Int", "Struct" and any other type rely on the value's ToString, so a
                    // converted IP address prints as a bare integer.
                    return value.ToString();
            }
            return "nil";
        }

        /// <summary>
        /// Convert IPv4Address value into Int Value
        /// </summary>
        /// <param name="props"></param>
        /// <param name="ethernetName">ethernet1 or ethernet2</param>
        private void EthernetIPAddressConversion(IList<object> props, string ethernetName)
        {
            // Only the first top-level node with that name is used; a missing node or a non-list
            // value leaves the tree unchanged.
            IList<object> ethernetProps = props.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals(ethernetName)))?["Value"] as IList<object>;
            if (ethernetProps != null)
            {
                foreach (IDictionary<string, object> ethernetProp in ethernetProps.OfType<IDictionary<string, object>>().Where(lst => _ipAddressList.Contains(lst["Name"])))
                {
                    string propValue;
                    // Only entries whose Value comes back as a string are converted, so values
                    // already turned into integers are not parsed again.
                    if (DictionaryExtensions.TryGetValue(ethernetProp, "Value", out propValue))
                    {
                        // Fewer than four dot-separated parts throw IndexOutOfRangeException, and
                        // a non-numeric part makes int.Parse throw.
                        string[] ipV4 = propValue.Split('.');
                        var ipAddressNumber = int.Parse(ipV4[2].Trim(), CultureInfo.InvariantCulture) + (int.Parse(ipV4[3].Trim(), CultureInfo.InvariantCulture) * 256);
                        //Converting from **little endian system** and not from network byte ordering **big endian system**
                        ipAddressNumber = int.Parse(ipV4[1].Trim(), CultureInfo.InvariantCulture) + (ipAddressNumber * 256);
                        ipAddressNumber = int.Parse(ipV4[0].Trim(), CultureInfo.InvariantCulture) + (ipAddressNumber * 256);
                        // Switching Type to "Int" makes FormatString print the number unquoted
                        // instead of as a Lua string.
                        ethernetProp["Type"] = "Int";
                        ethernetProp["Value"] = ipAddressNumber;
                    }
                }
            }
        }


        /// <summary>
        /// Remove Auto logout time in security node if the enable auto logout setting is present in the security node
        /// </summary>
        /// <param name="props"></param>
        private void RemoveAutoLogoutTimeInSecurityNode(IList<object> props)
        {
            // A missing SecuritySettings node or a non-list value makes securityNodeProps null,
            // and the null-conditional calls below then do nothing.
            IList<object> securityNodeProps = props.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("SecuritySettings")))?["Value"] as IList<object>;
            IDictionary<string, object> autoLogoutTimePropeties = securityNodeProps?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("AutoLogoutTime")));
            // AutoLogoutTime is removed only when it has a Value key and an EnableAutoLogout node
            // exists alongside it in the same list.
            if (autoLogoutTimePropeties?.ContainsKey("Value") == true)
            {
                if (securityNodeProps?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("EnableAutoLogout"))) != null)
                {
                    securityNodeProps.Remove(autoLogoutTimePropeties);
                }
            }
        }

        /// <summary>
        /// Remove the trusted and issuers certificates nodes from the security policy node
        /// </summary>
        /// <param name="securityPolicyPropValues"></param>
        private void RemoveNoOfCertificationInSecurityPolicyNode(IList<object> securityPolicyPropValues)
        {
            // Only the first TrustedCertificates and the first IssuersCertificates node are
            // removed, and only when they carry a Value key.
            IDictionary<string, object> trustedCertificates = securityPolicyPropValues.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("TrustedCertificates")));
            if (trustedCertificates != null && trustedCertificates.ContainsKey("Value"))
            {
                securityPolicyPropValues.Remove(trustedCertificates);
            }
            IDictionary<string, object> issuersCertificates = securityPolicyPropValues.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("IssuersCertificates")));
            if (issuersCertificates != null && issuersCertificates.ContainsKey("Value"))
            {
                securityPolicyPropValues.Remove(issuersCertificates);
            }
        }

        /// <summary>
        /// If AutoLogoutNavigationID node is missing then this function adds it from the target properties,
        /// adding the security settings node too when that is missing
        /// </summary>
        /// <param name="props"></param>
        /// <param name="target"></param>
        private void AddByDefaultAutoLogOutNavigationId(IList<object> props, ITarget target, ref IDictionary<string, object> securitySettings, ref IList<object> securitySettingsValues, ref IDictionary<string, object> autoLogoutNavigationValue)
        {
            // Runs only when the security node has no AutoLogoutNavigationID. The ref parameters
            // pass any newly built nodes back, so SetAutoLogoutNavigationId then works on them.
            if (autoLogoutNavigationValue == null)
            {
                List<IProperty> allPrceprioperties = new List<IProperty>();
                // Flattened property tree, searched below for AutoLogoutNavigationID at any depth.
                CommonHelper.PropertiesDescendantsAndSelf(target.Properties, allPrceprioperties);

                //get security node.
                if (securitySettings == null)
                {
                    Dictionary<string, object> securitySettingNode = new Dictionary<string, object>();
                    IList<object> securityNodeValues = new List<object>();
                    // Name and Type come from the top-level SecuritySettings property; when that
                    // property is absent both are stored as null.
                    IProperty securityNodeProp = target.Properties.FirstOrDefault(x => x.Name == "SecuritySettings");

                    securitySettingNode["Name"] = securityNodeProp?.Name;
                    securitySettingNode["Type"] = securityNodeProp?.Type;
                    // The new node is appended to the top-level list with an empty child list,
                    // which the caller's securitySettingsValues now shares.
                    securitySettingNode["Value"] = securityNodeValues;
                    securitySettingsValues = securityNodeValues;
                    securitySettings = securitySettingNode;
                    props.Add(securitySettings);
                }
                //get target properties
                IProperty autoLogoutNavigationIdProp = allPrceprioperties.FirstOrDefault(x => x.Name == "AutoLogoutNavigationID");
                Dictionary<string, object> autoLogoutNavigationNode = new Dictionary<string, object>();
                // If the property tree has no AutoLogoutNavigationID, no node is appended.
                if (autoLogoutNavigationIdProp != null)
                {
                    autoLogoutNavigationNode["Name"] = autoLogoutNavigationIdProp.Name;
                    autoLogoutNavigationNode["Type"] = autoLogoutNavigationIdProp.Type;
                    // The raw IProperty.Value object is stored without unwrapping, so its ToString
                    // is what the caller later parses.
                    autoLogoutNavigationNode["Value"] = autoLogoutNavigationIdProp.Value;
                    autoLogoutNavigationValue = autoLogoutNavigationNode;
                    securitySettingsValues.Add(autoLogoutNavigationValue);
                }
            }
        }

        /// <summary>
        /// Add the child node into OPC setting 
        /// </summary>
        /// <param name="opcSettingsPropValues"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void AddOpcSettingsChildNode(IList<object> opcSettingsPropValues, string name, object type, object value)
        {
            // An existing child with the same name is left untouched, so values already in the
            // saved tree take precedence. A null list adds nothing.
            if (opcSettingsPropValues?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals(name))) == null)
            {
                var opcSettings = new Dictionary<string, object>();
                opcSettings["Name"] = name;
                opcSettings["Type"] = type;
                opcSettings["Value"] = value;
                opcSettingsPropValues?.Add(opcSettings);
            }
        }

        /// <summary>
        /// Add the child node into OPC setting node
        /// </summary>
        /// <param name="props"></param>
        /// <param name="target"></param>
        private void AddOpcSettingsProperties(IList<object> props, ITarget target)
        {
            // The OPCSettings node and its child list; either may be null when absent, and the
            // null-conditional calls keep that from throwing.
            IDictionary<string, object> opcSettings = props?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("OPCSettings")));
            IList<object> opcSettingsPropValues = opcSettings?["Value"] as IList<object>;
            // Despite its name, this holds the EnableOPCSetting child, not a security node.
            IDictionary<string, object> securitySettingsPropValues = opcSettingsPropValues?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("EnableOPCSetting")));
            bool isEnableOpcSetting = false;
            if (securitySettingsPropValues != null && securitySettingsPropValues.ContainsKey("Value"))
            {
                // The flag is read through ToString; "True" or "true" parse, and any other text
                // leaves isEnableOpcSetting false.
                bool.TryParse(securitySettingsPropValues["Value"].ToString(), out isEnableOpcSetting);
            }
            else
            {
                // Without an EnableOPCSetting value, the whole OPCSettings node is dropped from
                // the output.
                props?.Remove(opcSettings);
            }
            // A disabled flag keeps the node as saved and adds no children.
            if (opcSettings != null && isEnableOpcSetting)
            {
                List<IProperty> properties = new List<IProperty>();
                // Flattened once here, so OpcSettingProperties can look up all fourteen OPC
                // properties in a single pass.
                CommonHelper.PropertiesDescendantsAndSelf(target.Properties, properties);
                OpcSettingProperties opcProperties = new OpcSettingProperties(properties);
                //Adding sub property of EnableOPCSetting
                AddOpcSettingsPropNode(opcProperties, opcSettingsPropValues);

                //Adding sub property of SecurityPolicy
                addSecurityPolicyNode(opcProperties, opcSettings, opcSettingsPropValues);

            }
        }

        /// <summary>
        /// Add node for under the enable opc setting to the lua table
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="opcSettingsPropValues"></param>
        private void AddOpcSettingsPropNode(OpcSettingProperties properties, IList<object> opcSettingsPropValues)
        {
            //TransportProtocol 
            if (properties.TransportProtocol != null)
            {
                // The inner string is taken only when the property holds a StringValue; other
                // wrappers give null, which FormatString renders as nil under "String".
                var value = ((properties.TransportProtocol.Value as StringValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.TransportProtocol.Name, properties.TransportProtocol.Type, value);
            }
            //PortNumber
            if (properties.PortNumber != null)
            {
                // IntValue unwraps to its number; any other wrapper type yields null.
                var value = ((properties.PortNumber.Value as IntValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.PortNumber.Name, properties.PortNumber.Type, value);
            }
            //DataFormat
            if (properties.DataFormat != null)
            {
                var value = ((properties.DataFormat.Value as StringValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.DataFormat.Name, properties.DataFormat.Type, value);
            }
            //Security Setting
            if (properties.SecuritySetting != null)
            {
                // Only a BoolValue is unwrapped; otherwise the added node's Value is null.
                var value = ((properties.SecuritySetting.Value as BoolValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.SecuritySetting.Name, properties.SecuritySetting.Type, value);
            }

            //Security level options set
            AddSecurityLevelToOpcSettingsNode(properties, opcSettingsPropValues);
            //Security Level for read/ write properties
            if (properties.SecurityLevelForReadWrite != null)
            {
                var value = ((properties.SecurityLevelForReadWrite.Value as IntValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.SecurityLevelForReadWrite.Name, properties.SecurityLevelForReadWrite.Type, value);
            }
            // Hard coded certificate path
            AddOpcSettingsChildNode(opcSettingsPropValues, "CertificatePath", "String", "application/");
        }

        /// <summary>
        /// Add node for Security Level options Add set 
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="opcSettingsPropValues"></param>
        private void AddSecurityLevelToOpcSettingsNode(OpcSettingProperties properties, IList<object> opcSettingsPropValues)
        {
            //Security Level for Browse
            if (properties.SecurityLevelForBrowse != null)
            {
                // Browse and read levels are added before the read/write level so they appear
                // first among the added children.
                var value = ((properties.SecurityLevelForBrowse.Value as IntValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.SecurityLevelForBrowse.Name, properties.SecurityLevelForBrowse.Type, value);
            }
            //Security Level for read
            if (properties.SecurityLevelForRead != null)
            {

                var value = ((properties.SecurityLevelForRead.Value as IntValue)?.Value);
                AddOpcSettingsChildNode(opcSettingsPropValues, properties.SecurityLevelForRead.Name, properties.SecurityLevelForRead.Type, value);
            }
        }

        /// <summary>
        /// Add child node into the security policy
        /// </summary>
        /// <param name="securityPolicyPropValues"></param>
        /// <param name="property"></param>
        private void AddSecurityPolicyChildNode(IList<object> securityPolicyPropValues, IProperty property)
        {
            // Nodes are matched by property.Name; an existing policy child with that name is kept
            // unchanged.
            if (securityPolicyPropValues?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals(property.Name))) == null)
            {
                Dictionary<string, object> childNode = new Dictionary<string, object>();
                childNode["Name"] = property.Name;
                childNode["Type"] = property.Type;
                // Value is set only for a BoolValue; for other wrappers the node is added with
                // Name and Type alone.
                if (property.Value is BoolValue)
                {
                    childNode["Value"] = (property.Value as BoolValue).Value;
                }
                securityPolicyPropValues?.Add(childNode);
            }
        }

        /// <summary>
        /// Add the security policy node into to OPC node
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="opcSettings"></param>
        /// <param name="opcSettingsPropValues"></param>
        private void addSecurityPolicyNode(OpcSettingProperties properties, IDictionary<string, object> opcSettings, IList<object> opcSettingsPropValues)
        {
            IDictionary<string, object> securityPolicyNode = opcSettingsPropValues?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("SecurityPolicy")));
            IList<object> securityPolicyPropValues = null;
            // A missing SecurityPolicy node is created as a "Struct" with an empty list and
            // appended to the OPC child list.
            if (securityPolicyNode == null)
            {
                securityPolicyNode = new Dictionary<string, object>();
                securityPolicyNode["Name"] = "SecurityPolicy";
                securityPolicyNode["Type"] = "Struct";
                securityPolicyPropValues = new List<object>();
                opcSettingsPropValues?.Add(securityPolicyNode);
            }
            else
            {
                // An existing node keeps its children, minus the certificate entries, before the
                // policy flags are merged in.
                securityPolicyPropValues = securityPolicyNode["Value"] as IList<object>;
                RemoveNoOfCertificationInSecurityPolicyNode(securityPolicyPropValues);
            }
            // Reassigning is what attaches the new list to a newly created node; for an existing
            // node it stores the same list again.
            securityPolicyNode["Value"] = securityPolicyPropValues;
            //adding child to security policy node based on the input.
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.NoSecurity);
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.Basic128Rsa15Sign);
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.Basic128Rsa15SignAndEncrypt);
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.Basic256Sign);
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.Basic256SignAndEncrypt);
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.Basic256256Sign);
            AddSecurityPolicyChildNode(securityPolicyPropValues, properties.Basic128256SignAndEncrypt);

        }

        /// <summary>
        /// Auto logout TRUE and AutoLogoutNavigationID has no value then this function will add AutoLogoutNavigationID= Initial Screen
        /// </summary>
        /// <param name="props"></param>
        /// <param name="target"></param>
        private void SetAutoLogoutNavigationId(IList<object> props, ITarget target)
        {
            // A missing Preferences or InitialScreenID node makes this method do nothing at all.
            IList<object> preferenceProps = props?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("Preferences")))?["Value"] as IList<object>;
            IDictionary<string, object> initialScreenIdProp = preferenceProps?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("InitialScreenID")));
            int initialScreenIdValue = -1;
            if (initialScreenIdProp != null && initialScreenIdProp.ContainsKey("Value"))
            {
                // int.TryParse writes 0 on failure, so an unparseable InitialScreenID becomes 0
                // here.
                int.TryParse(initialScreenIdProp["Value"].ToString(), out initialScreenIdValue);
                IDictionary<string, object> securityNodeProps = props.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("SecuritySettings")));
                IList<object> securityNodeValues = securityNodeProps?["Value"] as IList<object>;
                IDictionary<string, object> autoLogoutNavigationValue = securityNodeValues?.OfType<IDictionary<string, object>>().FirstOrDefault(x => ((x["Name"] as string) != null) && ((x["Name"] as string).Equals("AutoLogoutNavigationID")));
                // May create the SecuritySettings node and the AutoLogoutNavigationID child; the
                // refs update the three locals for the check below.
                AddByDefaultAutoLogOutNavigationId(props, target, ref securityNodeProps, ref securityNodeValues, ref autoLogoutNavigationValue);

                int navigationIdValue = -1;
                if (autoLogoutNavigationValue != null && autoLogoutNavigationValue.ContainsKey("Value"))
                {
                    // A value that fails to parse also ends as 0. Example: InitialScreenID 5 and
                    // navigation value 0 give 5; a navigation value of 7 stays 7.
                    int.TryParse(autoLogoutNavigationValue["Value"].ToString(), out navigationIdValue);
                    if (navigationIdValue == 0)
                        autoLogoutNavigationValue["Value"] = initialScreenIdValue;
                }
            }
        }

        /// <summary>
        /// Holds the OPC-related properties found by name in a flattened property list; any name
        /// not found leaves its field null.
        /// </summary>
        internal class OpcSettingProperties
        {
            public IProperty NoSecurity;
            public IProperty Basic128Rsa15Sign;
            public IProperty Basic128Rsa15SignAndEncrypt;
            public IProperty Basic256Sign;
            public IProperty Basic256SignAndEncrypt;
            public IProperty Basic256256Sign;
            public IProperty Basic128256SignAndEncrypt;
            public IProperty TransportProtocol;
            public IProperty PortNumber;
            public IProperty DataFormat;
            public IProperty SecuritySetting;
            public IProperty SecurityLevelForBrowse;
            public IProperty SecurityLevelForRead;
            public IProperty SecurityLevelForReadWrite;

            public OpcSettingProperties(List<IProperty> properties)
            {
                SetProperties(properties);
            }

            private void SetProperties(List<IProperty> properties)
            {
                //Verify how many property we have
                //If all properties found then exit the loop
                int count = 0;
                // A later property with the same name overwrites an earlier match.
                foreach (var property in properties)
                {
                    if (property.Name == "TransportProtocol")
                    {
                        TransportProtocol = property;
                        ++count;
                    }
                    else if (property.Name == "PortNumber")
                    {
                        PortNumber = property;
                        ++count;
                    }
                    else if (property.Name == "DataFormat")
                    {
                        DataFormat = property;
                        ++count;
                    }
                    else if (property.Name == "SecuritySetting")
                    {
                        SecuritySetting = property;
                        ++count;
                    }
                    else if (property.Name == "SecurityLevelForBrowse")
                    {
                        SecurityLevelForBrowse = property;
                        ++count;
                    }
                    else if (property.Name == "SecurityLevelForRead")
                    {
                        SecurityLevelForRead = property;
                        ++count;
                    }
                    else if (property.Name == "SecurityLevelForReadWrite")
                    {
                        SecurityLevelForReadWrite = property;
                        ++count;
                    }
                    else if (property.Name == "NoSecurity")
                    {
                        NoSecurity = property;
                        ++count;
                    }
                    else if (property.Name == "Basic128Rsa15Sign")
                    {
                        Basic128Rsa15Sign = property;
                        ++count;
                    }
                    else if (property.Name == "Basic128Rsa15SignAndEncrypt")
                    {
                        Basic128Rsa15SignAndEncrypt = property;
                        ++count;
                    }
                    else if (property.Name == "Basic256Sign")
                    {
                        Basic256Sign = property;
                        ++count;
                    }
                    else if (property.Name == "Basic256SignAndEncrypt")
                    {
                        Basic256SignAndEncrypt = property;
                        ++count;
                    }
                    else if (property.Name == "Basic256Sha256Sign")
                    {
                        // The name "Basic256Sha256Sign" is stored in the field Basic256256Sign.
                        Basic256256Sign = property;
                        ++count;
                    }
                    else if (property.Name == "Basic256Sha256SignAndEncrypt")
                    {
                        // The name "Basic256Sha256SignAndEncrypt" is stored in the field
                        // Basic128256SignAndEncrypt.
                        Basic128256SignAndEncrypt = property;
                        ++count;
                    }

                    // The count tallies matches rather than distinct names, so a repeated name
                    // also counts toward the fourteen that end the scan early.
                    if (count == 14)
                        break;
                }
            }
        }
    }
}
