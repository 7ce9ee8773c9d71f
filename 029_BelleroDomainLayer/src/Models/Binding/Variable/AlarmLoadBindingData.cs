/*
 * Holds binding sources built from deserialized alarm data until their targets ask for them.
 * LoadProperties walks a list of group dictionaries and fills three maps keyed by integer id:
 * group properties, the properties of each nested alarm, and the group's operation log. Each map
 * entry maps a property name to a small dictionary with a "Source" and an optional "Converter".
 * GetBindingSource hands each entry out once and then removes it. Binding sources are created
 * through the target service's BindingService. Dispose clears the three maps and sets them to
 * null, after which LoadProperties does nothing.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Services.Binding;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    public class AlarmLoadBindingData : IDisposable, IAlarmLoadBindingData
    {
        /// <summary>
        /// Outer key is the target id, middle key the property name, inner key "Source" or
        /// "Converter".
        /// </summary>
        public Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>> AlarmGroupTargetBindSource;

        public Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>> AlarmTargetBindSource;

        public Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>> OperationLogTargetBindSource;

        /// <summary>
        /// When this is null, the sources created through it are null but are still added to the
        /// maps.
        /// </summary>
        private ITargetService _targetService;

        public AlarmLoadBindingData(ITargetService targetService)
        {
            AlarmGroupTargetBindSource =
                new Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>>();
            AlarmTargetBindSource =
                new Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>>();
            OperationLogTargetBindSource =
                new Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>>();
            _targetService = targetService;
        }

        public void ClearElements()
        {
            AlarmGroupTargetBindSource.Clear();
            AlarmTargetBindSource.Clear();
            OperationLogTargetBindSource.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(
            string targetId, string bindingTargetType)
        {
            int id = 0;
            Dictionary<string, Dictionary<string, IBindingSource>> value = null;
            // A non-numeric targetId returns null without touching any map.
            if (int.TryParse(targetId, out id))
            {
                // Case-sensitive; any type other than "AlarmGroup" or "Alarm" reads the
                // operation-log map.
                if (bindingTargetType.Equals("AlarmGroup"))
                {
                    if (AlarmGroupTargetBindSource.Count > 0 && AlarmGroupTargetBindSource.ContainsKey(id))
                    {
                        value = AlarmGroupTargetBindSource[id];
                        // Removing the entry means a second call for the same id and type returns
                        // null.
                        AlarmGroupTargetBindSource.Remove(id);
                    }
                }
                else if (bindingTargetType.Equals("Alarm"))
                {
                    if (AlarmTargetBindSource.Count > 0 && AlarmTargetBindSource.ContainsKey(id))
                    {
                        value = AlarmTargetBindSource[id];
                        AlarmTargetBindSource.Remove(id);
                    }
                }
                else if (OperationLogTargetBindSource.Count > 0 && OperationLogTargetBindSource.ContainsKey(id))
                {
                    value = OperationLogTargetBindSource[id];
                    OperationLogTargetBindSource.Remove(id);
                }
            }
            return value;
        }

        public void LoadProperties(List<object> deserializedProperties)
        {
            // After Dispose the maps are null, so this check skips loading.
            if (deserializedProperties != null
                && AlarmGroupTargetBindSource != null
                && AlarmTargetBindSource != null
                && OperationLogTargetBindSource != null)
            {
                if (deserializedProperties.Count > 0)
                {
                    deserializedProperties.ForEach(item =>
                    {
                        var dictValue = item as Dictionary<string, object>;
                        if (dictValue != null && dictValue.Count > 0)
                        {
                            if (dictValue.ContainsKey("Properties"))
                            {
                                var value = CreateProperties(dictValue["Properties"] as List<object>);
                                // The id goes through Convert.ToInt32 with the invariant culture,
                                // e.g. "12" becomes 12; Dictionary.Add throws on an id that is
                                // already present.
                                AlarmGroupTargetBindSource.Add(
                                    Convert.ToInt32(dictValue["Id"], System.Globalization.CultureInfo.InvariantCulture),
                                    value);
                            }
                            if (dictValue.ContainsKey("Alarms"))
                            {
                                var SubAlarmList = dictValue["Alarms"] as List<object>;
                                if (SubAlarmList != null)
                                {
                                    foreach (var itemValue in SubAlarmList)
                                    {
                                        var itemDicts = itemValue as Dictionary<string, object>;
                                        if (itemDicts != null)
                                        {
                                            // Each alarm dictionary must contain "Properties" and
                                            // "Id"; the indexer throws KeyNotFoundException when
                                            // either is missing.
                                            var alarmBindings = CreateProperties(itemDicts["Properties"] as List<object>);

                                            AlarmTargetBindSource.Add(
                                           Convert.ToInt32(itemDicts["Id"],
                                                System.Globalization.CultureInfo.InvariantCulture), alarmBindings);
                                        }
                                    }
                                }
                            }
                            if (dictValue.ContainsKey("OperationLog"))
                            {
                                // The operation log is a single dictionary per group, not a list
                                // like "Alarms".
                                var operationLogData = dictValue["OperationLog"] as Dictionary<string, object>;
                                if (operationLogData != null && operationLogData.ContainsKey("Properties"))
                                {
                                    var valueDict = CreateProperties(operationLogData["Properties"] as List<object>);

                                    OperationLogTargetBindSource.Add(
                                      Convert.ToInt32(operationLogData["Id"],
                                           System.Globalization.CultureInfo.InvariantCulture), valueDict);
                                }
                            }

                        }
                    });
                }
            }
        }

        private void CreateConverterProperties(Dictionary<string, object> dictValue,
            ref Dictionary<string, IBindingSource> listSource)
        {
            // A converter is added only when the key exists with a non-null value, and it is
            // stored under "Converter" beside "Source".
            if (dictValue.ContainsKey("Converter"))
            {
                if (dictValue["Converter"] != null)
                {
                    var piconverter =
                        _targetService?.BindingService.CreateConverterBindingSource(
                            dictValue["Converter"] as Dictionary<string, object>);
                    listSource.Add("Converter", piconverter);
                }
            }
        }

        private Dictionary<string, Dictionary<string, IBindingSource>> CreateProperties(List<object> properties)
        {
            Dictionary<string, Dictionary<string, IBindingSource>> propietieslist =
                new Dictionary<string, Dictionary<string, IBindingSource>>();
            // properties must be non-null; a "Properties" value that is not a List<object> reaches
            // here as null from the as cast.
            foreach (var item in properties)
            {
                var property = item as Dictionary<string, object>;
                if (property != null)
                {
                    // The binding data sits two levels down, in property["Value"]["Value"].
                    var propertyValue = property["Value"] as Dictionary<string, object>;
                    if (propertyValue != null)
                    {
                        var bindingData = propertyValue["Value"] as Dictionary<string, object>;
                        // A property with missing or empty binding data, or an unknown
                        // BindingType, still gets an empty entry under its name.
                        var listSource = new Dictionary<string, IBindingSource>();
                        if (bindingData != null)
                        {
                            if (bindingData.Count > 0)
                            {
                                var type = bindingData["BindingType"].ToString();
                                // Each of the five known types passes the same type string on to
                                // CreateBindingSource; any other type adds nothing.
                                switch (type)
                                {
                                    case "Variable":
                                        var variableSource =
                                            _targetService?.BindingService.CreateBindingSource("Variable", bindingData);
                                        listSource.Add("Source", variableSource);
                                        CreateConverterProperties(bindingData, ref listSource);
                                        break;
                                    case "Target":
                                        var targetSource =
                                            _targetService?.BindingService.CreateBindingSource("Target", bindingData);
                                        listSource.Add("Source", targetSource);
                                        CreateConverterProperties(bindingData, ref listSource);
                                        break;
                                    case "Alarm":
                                        var alarmSource =
                                            _targetService?.BindingService.CreateBindingSource("Alarm", bindingData);
                                        listSource.Add("Source", alarmSource);
                                        CreateConverterProperties(bindingData, ref listSource);
                                        break;
                                    case "LanguageTable":
                                        var languageTableSource =
                                              _targetService?.BindingService.CreateBindingSource("LanguageTable", bindingData);
                                        listSource.Add("Source", languageTableSource);
                                        CreateConverterProperties(bindingData, ref listSource);
                                        break;
                                    case "Recipe":
                                        var recipeSource =
                                              _targetService?.BindingService.CreateBindingSource("Recipe", bindingData);
                                        listSource.Add("Source", recipeSource);
                                        CreateConverterProperties(bindingData, ref listSource);
                                        break;
                                }
                            }
                        }
                        // A repeated property name within one list makes Add throw
                        // ArgumentException.
                        propietieslist.Add(property["Name"].ToString(), listSource);
                    }
                }
            }
            return propietieslist;
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The maps are emptied before being set to null.
                ClearElements();
                AlarmTargetBindSource = null;
                AlarmGroupTargetBindSource = null;
                OperationLogTargetBindSource = null;
            }
        }
    }
}
