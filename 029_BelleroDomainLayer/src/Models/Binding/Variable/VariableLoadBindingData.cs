/*
 * Holds binding sources read from deserialized data, grouped by target id, until each target
 * claims its own. LoadProperties reads a list of dictionaries that each carry "Id" and
 * "Properties". Each property's nested "Value"/"Value" dictionary becomes a map holding a "Source"
 * entry and an optional "Converter" entry, created through the target service's BindingService.
 * GetBindingSource hands out a target's map at most once by removing it. Dispose empties the store
 * and sets it to null.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    /// <summary>
    /// This class is used to load variable TOA properties. So, load all the necessary variable TOA properties into this class and then assign the appropriate property into BindingService while creating Variable TOA.
    /// </summary>
    public class VariableLoadBindingData : IDisposable, IVariableLoadBindingData
    {
        /// <summary>
        /// Nested by target id, then by property name, then by "Source" or "Converter".
        /// </summary>
        public Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>> VariableTargetBindSource;

        private ITargetService _targetService;

        public VariableLoadBindingData(ITargetService targetService)
        {
            VariableTargetBindSource = new Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>>();
            _targetService = targetService;
        }

        public void ClearElements()
        {
            VariableTargetBindSource.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns null when the id is not an integer or has no entry. For example, "15" returns
        /// and removes the entry for 15, so a second call with "15" returns null.
        /// </summary>
        public IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(string targetId)
        {
            var id = 0;
            Dictionary<string, Dictionary<string, IBindingSource>> returnBindSource = null;
            var success = int.TryParse(targetId, out id);
            if (success && VariableTargetBindSource.Count > 0 && VariableTargetBindSource.ContainsKey(id))
            {
                returnBindSource = VariableTargetBindSource[id];
                VariableTargetBindSource.Remove(id);
            }

            return returnBindSource;
        }

        /// <summary>
        /// Does nothing when the list is null or the store has been nulled by Dispose. Items that
        /// are not non-empty dictionaries are skipped. The id is converted with the invariant
        /// culture, and a repeated id makes Dictionary.Add throw.
        /// </summary>
        public void LoadProperties(List<object> deserializedProperties)
        {
            if (deserializedProperties != null && VariableTargetBindSource != null)
            {
                if (deserializedProperties.Count > 0)
                {
                    foreach (var deserializedProperty in deserializedProperties)
                    {
                        var variableBinding = deserializedProperty as Dictionary<string, object>;

                        if (variableBinding != null && variableBinding.Count > 0)
                        {
                            var dict = CreateProperties(variableBinding["Properties"] as List<object>);

                            VariableTargetBindSource.Add(Convert.ToInt32((variableBinding["Id"]), CultureInfo.InvariantCulture), dict);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds "Converter" only when the key exists with a non-null value. Without a target
        /// service, the value stored is null.
        /// </summary>
        private void CreateConverterProperties(Dictionary<string, object> dictValue, ref Dictionary<string, IBindingSource> listSource)
        {
            if (dictValue.ContainsKey("Converter") && dictValue["Converter"] != null)
            {
                var convBinding = _targetService?.BindingService.CreateConverterBindingSource(dictValue["Converter"] as Dictionary<string, object>);
                listSource.Add("Converter", convBinding);
            }
        }

        /// <summary>
        /// Properties whose "Value" is not a dictionary are skipped. A property whose inner "Value"
        /// is null or empty, or whose BindingType matches none of the cases, is still recorded
        /// under its "Name" with an empty map. A repeated name makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, Dictionary<string, IBindingSource>> CreateProperties(List<object> properties)
        {
            Dictionary<string, Dictionary<string, IBindingSource>> returnBindSource = new Dictionary<string, Dictionary<string, IBindingSource>>();
            foreach (var objProperty in properties)
            {
                var property = objProperty as Dictionary<string, object>;
                var value = property?["Value"] as Dictionary<string, object>;
                if (value != null)
                {
                    var innerValue = value["Value"] as Dictionary<string, object>;
                    var listSource = new Dictionary<string, IBindingSource>();
                    if (innerValue != null && innerValue.Count > 0)
                    {
                        // The five cases differ only in the BindingType passed to
                        // CreateBindingSource. Each one stores the result under "Source" and then
                        // adds any converter.
                        switch (innerValue["BindingType"].ToString())
                        {
                            case BindingType.Variable:
                                var variableSource = _targetService?.BindingService.CreateBindingSource(BindingType.Variable, innerValue);
                                listSource.Add("Source", variableSource);
                                CreateConverterProperties(innerValue, ref listSource);
                                break;
                            case BindingType.Target:
                                var targetSource = _targetService?.BindingService.CreateBindingSource(BindingType.Target, innerValue);
                                listSource.Add("Source", targetSource);
                                CreateConverterProperties(innerValue, ref listSource);
                                break;
                            case BindingType.Alarm:
                                var alarmSource = _targetService?.BindingService.CreateBindingSource(BindingType.Alarm, innerValue);
                                listSource.Add("Source", alarmSource);
                                CreateConverterProperties(innerValue, ref listSource);
                                break;
                            case BindingType.Recipe:
                                var recipeSource = _targetService?.BindingService.CreateBindingSource(BindingType.Recipe, innerValue);
                                listSource.Add("Source", recipeSource);
                                CreateConverterProperties(innerValue, ref listSource);
                                break;
                            case BindingType.Driver:
                                var driverSource = _targetService?.BindingService.CreateBindingSource(BindingType.Driver, innerValue);
                                listSource.Add("Source", driverSource);
                                CreateConverterProperties(innerValue, ref listSource);
                                break;
                        }
                    }
                    returnBindSource.Add(property["Name"].ToString(), listSource);
                }
            }

            return returnBindSource;
        }

        private void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                ClearElements();
                // Once the store is null, LoadProperties skips all work.
                VariableTargetBindSource = null;
            }
        }
    }
}
