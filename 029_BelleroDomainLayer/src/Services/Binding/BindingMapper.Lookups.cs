/*
 * Works out the type name that a bindable property carries, and grades how a source type may bind
 * to a target type. Binding checks go through GetBindingMapValue, which reads a two-level map
 * keyed by the upper-cased source and target type and returns an ErrorLevels value.
 * GetPropertyType first asks the object behind the property. A variable reports its own type, and
 * an ingredient, logging record or alarm reports the type of the variable its binding expression
 * points at. A graphic object's click-trigger property reports a type derived from the operation
 * type held in a scripting global table. Anything else falls back to propertyTypeMapper and then
 * GetComplexPropertyType.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Services.Binding
{
    public static partial class BindingMapper
    {
        /// <summary>
        /// Each public Get...BindingMapValue wrapper differs only in which map it passes to
        /// GetBindingMapValue, so all of them share the same null and missing-key rules.
        /// </summary>
        public static ErrorLevels GetConverterBindingMapValue(string source, string target)
        {
            return GetBindingMapValue(source, target, converterBindingMap);
        }

        public static ErrorLevels GetGenericOneWayBindingMapValue(string source, string target)
        {
            return GetBindingMapValue(source, target, genericOneWayBindingMap);
        }

        public static ErrorLevels GetGenericTwoWayBindingMapValue(string source, string target)
        {
            return GetBindingMapValue(source, target, genericTwoWayBindingMap);
        }

        /// <summary>
        /// The type is upper-cased before the numericTypeDictionary lookup, so the match ignores
        /// case.
        /// </summary>
        public static string GetNumericType(string type)
        {
            string numericType = string.Empty;
            // When the key is absent, TryGetValue overwrites the initial empty string with null,
            // so an unknown type yields null rather than an empty string.
            numericTypeDictionary.TryGetValue(type.ToUpperInvariant(), out numericType);
            // This comparison is case-sensitive against the enum name, so only the exact spelling
            // "ClickTrigger" is forced to an empty result, whatever the dictionary holds for it.
            if (type.Equals(VariableTypes.ClickTrigger.ToString()))
            {
                numericType = string.Empty;
            }
            return numericType;
        }

        public static ErrorLevels GetOneWayBindingMapValue(string source, string target)
        {
            return GetBindingMapValue(source, target, oneWayBindingMap);
        }

        /// <summary>
        /// Returns null for any property that is not an IBindableProperty. The ingredient,
        /// logging-record and alarm cases fall through to the generic mapping below when they find
        /// no variable type, while the variable and click-trigger cases always return directly.
        /// </summary>
        public static string GetPropertyType(IProperty property, ITargetService service)
        {
            string resolvedType = null;
            if (property is IBindableProperty)
            {
                IPropertyObject propertyObject = ((IBindableProperty)property).GetPropertyObject();
                if (propertyObject is IVariable)
                {
                    return ((IVariable)propertyObject).VariableType.ToString();
                }
                // For these objects the code reads the object's own "Value" or "VariableName"
                // property, not necessarily the instance passed in, and resolves the type of the
                // variable whose id sits in that binding's Expression.
                if (propertyObject is IIngredient && property.Name == "Value")
                {
                    string courseValueType = getPropertyObjectValueType(((IIngredient)propertyObject).Properties.FirstOrDefault<IProperty>(x => x.Name.Equals("Value")), service);
                    if (courseValueType != null)
                    {
                        return courseValueType;
                    }
                }
                else if (propertyObject is Bellero.DomainLayer.Interface.Models.DataLogging.ILoggingRecord && property.Name == "VariableName")
                {
                    string courseValueType = getPropertyObjectValueType(((Bellero.DomainLayer.Interface.Models.DataLogging.ILoggingRecord)propertyObject).Properties.FirstOrDefault<IProperty>(x => x.Name.Equals("VariableName")), service);
                    if (courseValueType != null)
                    {
                        return courseValueType;
                    }
                }
                else
                {
                    if (propertyObject is IAlarm && property.Name == "VariableName")
                    {
                        string propertyTypeFromWhenIAlarm;
                        // The alarm is fetched again by id from the alarm service. If none is
                        // found, the ?? keeps the original object, and PropertyType then reads
                        // that alarm's VariableName binding.
                        var propertyType = service.AlarmService.FindById(((IAlarm)propertyObject).Id);
                        if (PropertyType(service, (IPropertyObject)propertyType ?? propertyObject, out propertyTypeFromWhenIAlarm))
                        {
                            return propertyTypeFromWhenIAlarm;
                        }
                    }
                    else
                    {
                        // Matches only when the graphic object's Properties holds a nested
                        // collection under "ClickTrigger" that contains this exact property. Such
                        // properties never reach the fallback mapping.
                        if ((propertyObject is AbstractGraphicObjectModel) && propertyObject.Properties != null && ((IPropertyCollectionCore)propertyObject.Properties)["ClickTrigger"] is IPropertyCollectionCore && ((IPropertyCollectionCore)((IPropertyCollectionCore)propertyObject.Properties)["ClickTrigger"]).Contains(property))
                        {
                            return GetPropertyTypeForClickTriggerOperationType(propertyObject);
                        }
                    }
                }
                // In the generic fallback, a miss in propertyTypeMapper leaves resolvedType null,
                // and GetComplexPropertyType then replaces it. A bindable property that gets this
                // far therefore never comes back null, because a null property.Type would already
                // have thrown here.
                propertyTypeMapper.TryGetValue(property.Type.ToUpperInvariant(), out resolvedType);
                if (resolvedType == null)
                {
                    resolvedType = GetComplexPropertyType(property);
                }
            }


            return resolvedType;
        }

        public static ErrorLevels GetRangeConverterBindingMapValue(string source, string target)
        {
            return GetBindingMapValue(source, target, rangeConverterBindingMap);
        }

        /// <summary>
        /// Hands out the _castTypes instance itself rather than a copy.
        /// </summary>
        public static IList<string> GetSupportedCastTypes()
        {
            return _castTypes;
        }

        public static ErrorLevels GetTwoWayBindingMapValue(string source, string target)
        {
            return GetBindingMapValue(source, target, twoWayBindingMap);
        }

        /// <summary>
        /// Returns NoMatchFound when the target is null or exactly "ClickTrigger", or when the
        /// source has no row. Returns the stored level when both keys exist, and Warning when the
        /// source row exists but lacks the target. For example, target "ClickTrigger" is rejected
        /// before the map is consulted, but "clicktrigger" passes the guard and is looked up as
        /// "CLICKTRIGGER".
        /// </summary>
        private static ErrorLevels GetBindingMapValue(string source, string target, Dictionary<string, Dictionary<string, ErrorLevels>> bindingMap)
        {
            ErrorLevels noMatchFound;
            if (target == null || target.Equals(VariableTypes.ClickTrigger.ToString(), StringComparison.CurrentCulture))
            {
                return ErrorLevels.NoMatchFound;
            }
            // Both keys are upper-cased, so map keys must be stored in upper case to match. A null
            // source throws here, because only the target is null-checked.
            bindingMap.TryGetValue(source.ToUpperInvariant(), out Dictionary<string, ErrorLevels> strs);
            if (strs != null)
            {
                if (strs.TryGetValue(target.ToUpperInvariant(), out noMatchFound))
                {
                    return noMatchFound;
                }
                return ErrorLevels.Warning;
            }
            return ErrorLevels.NoMatchFound;
        }

        /// <summary>
        /// A type named "ENUM", in any casing, is reported as "int"; every other type name is
        /// returned unchanged.
        /// </summary>
        private static string GetComplexPropertyType(IProperty property)
        {
            if (property.Type.ToUpperInvariant() == "ENUM")
            {
                return "int";
            }
            return property.Type;
        }

        /// <summary>
        /// Builds a fresh row on each call, so callers never share one instance. Numeric types and
        /// strClickTrigger map to NoMatchFound, and only strString and strWstring map to NoError.
        /// An unlisted type such as strBool would give Warning if GetBindingMapValue finds this row
        /// for a source.
        /// </summary>
        private static Dictionary<string, ErrorLevels> GetNumericStringDictionary()
        {
            return new Dictionary<string, ErrorLevels>()
            {
                { strSint, ErrorLevels.NoMatchFound },
                { strUsint, ErrorLevels.NoMatchFound },
                { strByte, ErrorLevels.NoMatchFound },
                { strInt, ErrorLevels.NoMatchFound },
                { strDword, ErrorLevels.NoMatchFound },
                { strUlint, ErrorLevels.NoMatchFound },
                { strDint, ErrorLevels.NoMatchFound },
                { strReal, ErrorLevels.NoMatchFound },
                { strUdint, ErrorLevels.NoMatchFound },
                { strLint, ErrorLevels.NoMatchFound },
                { strWord, ErrorLevels.NoMatchFound },
                { strLword, ErrorLevels.NoMatchFound },
                { strUint, ErrorLevels.NoMatchFound },
                { strLreal, ErrorLevels.NoMatchFound },
                { strString, ErrorLevels.NoError },
                { strWstring, ErrorLevels.NoError },
                { strClickTrigger, ErrorLevels.NoMatchFound }
            };
        }

        /// <summary>
        /// Resolves the script access service on every call and turns the global
        /// ClickTriggerOperationType table into a map from each entry's numeric value to its name.
        /// Two entries with the same numeric value make Dictionary.Add throw.
        /// </summary>
        private static IDictionary<int, string> GetOperationTypes()
        {
            var retValue = DomainServiceLocator.Default.Resolve<IScriptAccessService>().GetGlobal("ClickTriggerOperationType").ToDictionary();
            var operationTypes = new Dictionary<int, string>();
            foreach (KeyValuePair<string, IScriptTable> keyValuePair in retValue)
            {
                int operationValue = (int)keyValuePair.Value.ToValue();
                string key = keyValuePair.Key;
                operationTypes.Add(operationValue, key);
            }
            return operationTypes;
        }

        /// <summary>
        /// Follows a binding to its variable: reads the binding source's "Expression" value,
        /// converts it to an int id with the invariant culture, and asks the variable service for
        /// that variable. A null property, a non-binding value, a missing expression, a missing
        /// service or an unknown id all yield null. A non-numeric expression makes Convert.ToInt32
        /// throw.
        /// </summary>
        private static string getPropertyObjectValueType(IProperty property, ITargetService service)
        {
            if (property != null)
            {
                IBinding value = property.Value as IBinding;
                if (value != null)
                {
                    object valueOfExpression = value?.Source?.SourceValue["Expression"];
                    if (valueOfExpression != null)
                    {
                        IVariable variableOfPropertyValue = service?.VariableService?.FindById(Convert.ToInt32(valueOfExpression, CultureInfo.InvariantCulture));
                        if (variableOfPropertyValue != null)
                        {
                            return variableOfPropertyValue.VariableType.ToString();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the object's "ClickTrigger;OperationType" value to a type name through the script
        /// table, comparing names case-insensitively. Bit gives BOOL, Word gives strClickTrigger,
        /// String gives String, and ScreenChange, ContentChange and None give ClickTrigger.
        /// </summary>
        private static string GetPropertyTypeForClickTriggerOperationType(IPropertyObject targetObject)
        {
            IDictionary<int, string> operationTypes = GetOperationTypes();
            if (int.TryParse((((IPropertyCollectionCore)(targetObject.Properties))["ClickTrigger;OperationType"])?.ToString(), out int operationValue) && operationTypes.ContainsKey(operationValue))
            {
                switch (operationTypes[operationValue].ToUpperInvariant())
                {
                    case "BIT":
                        {
                            return VariableTypes.BOOL.ToString();
                        }
                    case "WORD":
                        {
                            return strClickTrigger;
                        }
                    case "STRING":
                        {
                            return VariableTypes.String.ToString();
                        }
                    case "SCREENCHANGE":
                        {
                            return VariableTypes.ClickTrigger.ToString();
                        }
                    case "CONTENTCHANGE":
                        {
                            return VariableTypes.ClickTrigger.ToString();
                        }
                    case "NONE":
                        {
                            return VariableTypes.ClickTrigger.ToString();
                        }
                }
            }
            // Reached for a missing, unparsable or unknown operation value, and for a table name
            // that the switch does not cover.
            return VariableTypes.String.ToString();
        }

        /// <summary>
        /// Every listed type binds with NoError, including strBool and the time and date types,
        /// except strString and strWstring, which give NoMatchFound. A fresh dictionary is built on
        /// each call.
        /// </summary>
        private static Dictionary<string, ErrorLevels> GetStringDictionary()
        {
            return new Dictionary<string, ErrorLevels>()
            {
                { strBool, ErrorLevels.NoError },
                { strSint, ErrorLevels.NoError },
                { strUsint, ErrorLevels.NoError },
                { strInt, ErrorLevels.NoError },
                { strDint, ErrorLevels.NoError },
                { strReal, ErrorLevels.NoError },
                { strUdint, ErrorLevels.NoError },
                { strLint, ErrorLevels.NoError },
                { strLword, ErrorLevels.NoError },
                { strUint, ErrorLevels.NoError },
                { strLreal, ErrorLevels.NoError },
                { strTime, ErrorLevels.NoError },
                { strTimeOfDay, ErrorLevels.NoError },
                { strDate, ErrorLevels.NoError },
                { strDateAndTime, ErrorLevels.NoError },
                { strString, ErrorLevels.NoMatchFound },
                { strClickTrigger, ErrorLevels.NoError },
                { strByte, ErrorLevels.NoError },
                { strWord, ErrorLevels.NoError },
                { strDword, ErrorLevels.NoError },
                { strUlint, ErrorLevels.NoError },
                { strWstring, ErrorLevels.NoMatchFound }
            };
        }

        /// <summary>
        /// Holds the same entries and levels as GetStringDictionary, built as a separate instance.
        /// </summary>
        private static Dictionary<string, ErrorLevels> GetWStringDictionary()
        {
            return new Dictionary<string, ErrorLevels>()
            {
                { strBool, ErrorLevels.NoError },
                { strSint, ErrorLevels.NoError },
                { strUsint, ErrorLevels.NoError },
                { strInt, ErrorLevels.NoError },
                { strDint, ErrorLevels.NoError },
                { strReal, ErrorLevels.NoError },
                { strUdint, ErrorLevels.NoError },
                { strLint, ErrorLevels.NoError },
                { strLword, ErrorLevels.NoError },
                { strUint, ErrorLevels.NoError },
                { strLreal, ErrorLevels.NoError },
                { strTime, ErrorLevels.NoError },
                { strTimeOfDay, ErrorLevels.NoError },
                { strDate, ErrorLevels.NoError },
                { strDateAndTime, ErrorLevels.NoError },
                { strString, ErrorLevels.NoMatchFound },
                { strClickTrigger, ErrorLevels.NoError },
                { strByte, ErrorLevels.NoError },
                { strWord, ErrorLevels.NoError },
                { strDword, ErrorLevels.NoError },
                { strUlint, ErrorLevels.NoError },
                { strWstring, ErrorLevels.NoMatchFound }
            };
        }

        /// <summary>
        /// Returns true, with the variable type, only for an IAlarm whose VariableName binding
        /// resolves to a known variable. Any other object gets a null property, so
        /// getPropertyObjectValueType returns null and the result is false.
        /// </summary>
        private static bool PropertyType(ITargetService service, IPropertyObject targetObject, out string propertyType)
        {
            IProperty property = ((targetObject is IAlarm) ? targetObject.Properties.FirstOrDefault<IProperty>(x => x.Name.Equals("VariableName")) : null);
            propertyType = getPropertyObjectValueType(property, service);
            if (propertyType != null)
            {
                return true;
            }
            return false;
        }
    }
}
