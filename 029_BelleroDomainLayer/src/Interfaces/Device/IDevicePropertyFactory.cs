/*
 * Creates device IProperty objects from a checksum dictionary, from an XPath node with a data
 * type, from a column data dictionary, or from a name, a type name and a default value.
 */
using System.Collections.Generic;
using System.Xml.XPath;

using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IDevicePropertyFactory
    {
        IList<IProperty> GetChecksumProperties(IDictionary<string, string> checksumDictionary);
        /// <summary>
        /// The address property is the return value. Condition properties come back separately
        /// through the out dictionary.
        /// </summary>
        IProperty GetDeviceAddressProperty(XPathNavigator navNode, VariableTypes dataType, out IDictionary<string, string> condtionProperties);
        IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data);
        IProperty GetProperty(string propertyName, string typeName, string defaultValue);
    }
}
