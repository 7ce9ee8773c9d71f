/*
 * Turns a pair of script tables, one of property definitions and one of values, into property
 * objects. GetPropertiesData walks the definitions and pairs each with its value by name. It
 * builds a plain name/type/default map for each property, wraps the list under a "Properties" key
 * and passes it to the injected property factory. Nested tables recurse: StructList elements go
 * back through GetPropertiesData, and other table types recurse into GetPropertiesDataFromScript.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System.Linq;

namespace Bellero.DomainLayer.Services.Target
{
    [CoverageExcludeAttribute("Add testcases shortly")]
    class TargetPropertyFactory : ITargetPropertyFactory
    {
        readonly IPropertyFactory _propertyFactory;

        public TargetPropertyFactory(IPropertyFactory propertyFactory)
        {
            _propertyFactory = propertyFactory;
        }

        public IList<IProperty> GetPropertiesData(IScriptTable definitions, IScriptTable values)
        {
            var getPropertiesDataFromScript = GetPropertiesDataFromScript(definitions, values);
            return GetPropertiesFromData(new Dictionary<string, object> { { "Properties", getPropertiesDataFromScript } });
        }

        IList<object> GetPropertiesDataFromScript(IScriptTable definitionsTable, IScriptTable valuesTable)
        {
            var getPropertiesDataFromScript = new List<object>();
            var definitionProperiesList = definitionsTable.ToList();
            var propertiesValueDict = valuesTable.ToDictionary();
            foreach (var propertyDef in definitionProperiesList)
            {
                // Definitions without both Name and Type are silently skipped.
                if (!propertyDef.ContainsKey("Name") || !propertyDef.ContainsKey("Type")) continue;
                var propertyName = propertyDef["Name"].ToValue().ToString();
                var propertyType = propertyDef["Type"].ToValue().ToString();
                // A property is emitted only when the values table holds a value for it, so
                // definitions alone produce nothing here.
                if (!propertiesValueDict.ContainsKey(propertyName)) continue;
                var propertyValue = propertiesValueDict[propertyName];
                var propertyMap = new Dictionary<string, object> { { "Name", propertyName }, { "Type", propertyType } };
                if (propertyValue.IsTable())
                {
                    if (propertyType == "List")
                    {
                        // List items are typed "String" when the definition gives no SubType.
                        var subType = propertyDef.ContainsKey("SubType") ? propertyDef["SubType"].ToValue().ToString() : "String";
                        propertyMap.Add("SubType", subType);
                        var value = new List<object>();
                        foreach (var valuesTableToList in propertyValue.ToList())
                        {
                            // Only one key/value pair of each item table is kept, the first its
                            // dictionary enumerates; any other pairs in that item are dropped.
                            var keyValue = valuesTableToList.ToDictionary().First();
                            value.Add(new Dictionary<string, object> { { keyValue.Key, keyValue.Value.ToValue() } });
                        }
                        propertyMap.Add("Default", value);
                    }
                    else if (propertyType == "StructList")
                    {
                        // Element definitions sit two levels down, under Default then Default
                        // again. Each element becomes a finished IProperty list rather than a raw
                        // map.
                        var propertiesList = propertyDef["Default"]["Default"];
                        var value = new List<object>();
                        foreach (var valueToList in propertyValue.ToList())
                        {
                            value.Add(GetPropertiesData(propertiesList, valueToList));
                        }
                        propertyMap.Add("Default", value);
                    }
                    // Handling of user defined types
                    else
                    {
                        var table = propertyDef["Default"];
                        // A missing nested definition drops the whole property instead of adding
                        // it without a Default.
                        if (table == null) continue;
                        propertyMap.Add("Default", GetPropertiesDataFromScript(table, propertyValue));
                    }
                }
                else
                {
                    // Scalar values are stored as the Default after conversion to a plain value.
                    propertyMap.Add("Default", propertyValue.ToValue());
                }
                getPropertiesDataFromScript.Add(propertyMap);
            }

            return getPropertiesDataFromScript;
        }

        /// <summary>
        /// Expects a "Properties" entry holding maps like those built above.
        /// </summary>
        public IList<IProperty> GetPropertiesFromData(IDictionary<string, object> dictionary)
        {
            return _propertyFactory.GetPropertiesFromData(dictionary);
        }
    }
}
