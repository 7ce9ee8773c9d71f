/*
 * Converts loosely typed values into typed property entries and reads typed values out of an XML
 * document through an XPathNavigator. The Get...FromProperty readers all choose their query the
 * same way: a path containing a brace pair such as "{Source}" is translated with
 * Utility.ConvertToXmlQuery, and a plain name goes through Utility.CreatePropertyQuery.
 * MigratePropertyBinding reads the binding's object type under a given path and hands off to a
 * binding builder. For "Target" bindings, the stored field path is matched against
 * MigrateServiceTarget.TargetPropertyMappings, the current target's property tree is walked with
 * GetPropertyFromPath, and the target binding service creates the binding from a nested
 * dictionary.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services.Binding;
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30
{
    internal static class Extensions
    {
        /// <summary>
        /// Adds an entry built by Utility.GetDictionary only when the value converts for the given
        /// type, so values that fail to parse are skipped silently. ConvertTo runs twice, once for
        /// the check and once for the stored value, and because value is dynamic the call is bound
        /// at run time.
        /// </summary>
        internal static void Add(this List<object> listOfObjects, string name, PropertyValueType type, dynamic value)
        {
            if (ConvertTo(value, type) != null)
            {
                listOfObjects.Add(Utility.GetDictionary(name, type, ConvertTo(value, type)));
            }
        }

        internal static void AddIfNotNull(this List<object> listOfObjects, object objectToBeAdded)
        {
            if (objectToBeAdded != null)
            {
                listOfObjects.Add(objectToBeAdded);
            }
        }

        /// <summary>
        /// Returns the parsed value, or null when parsing fails so that Add skips it. In the
        /// parsing cases a null value throws from value.ToString(), while the string cases turn
        /// null into an empty string through Convert.ToString.
        /// </summary>
        internal static object ConvertTo(this object value, PropertyValueType type)
        {
            switch (type)
            {
                case PropertyValueType.Int:
                case PropertyValueType.IntProperty:
                case PropertyValueType.Enum:
                    int valueToBeReturnedAsInt;
                    // Enum values are stored as their integer form; "42" gives 42, while "4.5" or
                    // an enum name fails int.TryParse and yields null.
                    if (int.TryParse(value.ToString(), out valueToBeReturnedAsInt))
                    {
                        return valueToBeReturnedAsInt;
                    }

                    break;

                case PropertyValueType.DateTime:
                case PropertyValueType.DateTimeProperty:
                    var dateTimeValue = value.ToString();
                    DateTime valueToBeReturnedAsDateTime;
                    // Parsing uses the current culture, and the stored value is the result of
                    // UnixTime.ToUnixTime rather than the DateTime itself.
                    if (DateTime.TryParse(dateTimeValue, out valueToBeReturnedAsDateTime))
                    {
                        return UnixTime.ToUnixTime(valueToBeReturnedAsDateTime);
                    }

                    break;

                case PropertyValueType.Real:
                    double valueToBeReturnedAsReal;
                    // double.TryParse uses the current culture, so whether "1,5" or "1.5" parses
                    // depends on the machine's settings.
                    if (double.TryParse(value.ToString(), out valueToBeReturnedAsReal))
                    {
                        return valueToBeReturnedAsReal;
                    }

                    break;

                case PropertyValueType.Bool:
                case PropertyValueType.BoolProperty:
                    bool valueToBeReturnedAsBoolean;
                    // bool.TryParse accepts only "true" or "false" in any letter case, so "1" or
                    // "yes" give null and the entry is skipped.
                    if (bool.TryParse(value.ToString(), out valueToBeReturnedAsBoolean))
                    {
                        return valueToBeReturnedAsBoolean;
                    }

                    break;

                case PropertyValueType.String:
                case PropertyValueType.StringProperty:
                    // String entries always pass the null check in Add, since Convert.ToString
                    // never returns null here.
                    return Convert.ToString(value);

                case PropertyValueType.Points:
                    return Convert.ToString(value);

                // Structured and color values pass through unchanged, including null, which Add
                // then skips.
                case PropertyValueType.Struct:
                case PropertyValueType.StructList:
                case PropertyValueType.Color:
                    return value;

                // An unhandled type makes Add throw instead of skipping the entry.
                default:
                    throw new InvalidCastException("Invalid datatype");
            }
            return null;
        }

        /// <summary>
        /// Gets the boolean value from property.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        /// <param name="propertyNameOrPath">The property name or path.</param>
        internal static bool GetBooleanValueFromProperty(this XPathNavigator navigator, string propertyNameOrPath)
        {
            // For example, "Binding/{Direction}" goes through ConvertToXmlQuery, while a bare
            // "Direction" goes through CreatePropertyQuery.
            var pattern = @"\{(.*?)\}";
            var node = navigator?.SelectSingleNode(Regex.IsMatch(propertyNameOrPath, pattern)
                ? Utility.ConvertToXmlQuery(propertyNameOrPath)
                : Utility.CreatePropertyQuery(propertyNameOrPath));
            var value = false;
            if (node != null)
            {
                // A missing node or a null navigator reads as false, but text other than true or
                // false, including an empty value, makes Convert.ToBoolean throw a
                // FormatException.
                value = Convert.ToBoolean(node.Value);
            }

            return value;
        }

        internal static int GetIntValueFromProperty(this XPathNavigator navigator, string propertyNameOrPath)
        {
            // Missing, blank and non-integer values all read as 0, so a result of 0 does not show
            // whether the property was present.
            return GetNullableIntValueFromProperty(navigator, propertyNameOrPath) ?? 0;
        }

        /// <summary>
        /// Gets the boolean value from property.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        /// <param name="propertyNameOrPath">The property name or path.</param>
        internal static bool? GetNullableBooleanValueFromProperty(this XPathNavigator navigator, string propertyNameOrPath)
        {
            var pattern = @"\{(.*?)\}";
            var node = navigator?.SelectSingleNode(Regex.IsMatch(propertyNameOrPath, pattern)
                ? Utility.ConvertToXmlQuery(propertyNameOrPath)
                : Utility.CreatePropertyQuery(propertyNameOrPath));
            bool? value = null;

            bool output;
            // Unlike GetBooleanValueFromProperty, blank or non-boolean text gives null rather than
            // an exception.
            if (!string.IsNullOrWhiteSpace(node?.Value) && bool.TryParse(node.Value, out output))
            {
                value = output;
            }

            return value;
        }

        internal static int? GetNullableIntValueFromProperty(this XPathNavigator navigator, string propertyNameOrPath)
        {
            var pattern = @"\{(.*?)\}";
            var node = navigator?.SelectSingleNode(Regex.IsMatch(propertyNameOrPath, pattern)
                   ? Utility.ConvertToXmlQuery(propertyNameOrPath)
                   : Utility.CreatePropertyQuery(propertyNameOrPath));
            int? value = null;

            int output;
            if (!string.IsNullOrWhiteSpace(node?.Value) && int.TryParse(node.Value, out output))
            {
                value = output;
            }

            return value;
        }

        /// <summary>
        /// Walks a backslash-separated path such as "A\B\C": the first segment is looked up in
        /// root.Properties and each later one in the value of the previous property, which must be
        /// an IPropertyCollectionCore. Null is returned when a segment is missing or an
        /// intermediate value is not a collection, and the first property with a matching name
        /// wins.
        /// </summary>
        internal static IProperty GetPropertyFromPath(this IPropertyObject root, string path)
        {
            var pathParts = path.Split('\\');
            var prop = root.Properties.FirstOrDefault(x => x.Name == pathParts[0]);
            var propCollection = prop?.Value as IPropertyCollectionCore;

            foreach (var pathPart in pathParts.Skip(1))
            {
                if (propCollection == null)
                {
                    return null;
                }

                prop = propCollection.FirstOrDefault(x => x.Name == pathPart);
                propCollection = prop?.Value as IPropertyCollectionCore;
            }

            return prop;
        }

        /// <summary>
        /// Gets the string value from property.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        /// <param name="propertyNameOrPath">The property name or path.</param>
        /// <returns>String Value</returns>
        internal static string GetStringValueFromProperty(this XPathNavigator navigator, string propertyNameOrPath)
        {
            // Null navigator and missing node both give an empty string, so callers can compare
            // the result directly, as CreateTargetBinding does with "Both".
            if (navigator == null)
            {
                return string.Empty;
            }

            var pattern = @"\{(.*?)\}";
            var node = navigator.SelectSingleNode(Regex.IsMatch(propertyNameOrPath, pattern)
                ? Utility.ConvertToXmlQuery(propertyNameOrPath)
                : Utility.CreatePropertyQuery(propertyNameOrPath));

            return node?.Value ?? string.Empty;
        }

        /// <summary>
        /// Migrates the binding property.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        /// <param name="xmlPath">The XML path.</param>
        internal static IBinding MigratePropertyBinding(this XPathNavigator navigator,
            string xmlPath)
        {
            // A missing or blank object type, like an unknown one, produces no binding.
            XPathNavigator objectTypeNode = navigator.SelectNode(xmlPath + "/Binding/{Source}/PropertyBinding/{ObjectType}");
            var objectType = objectTypeNode?.Value;
            if (string.IsNullOrWhiteSpace(objectType))
            {
                return null;
            }

            switch (objectType)
            {
                case "Variable":
                    return Utility.CreateVariableBinding(navigator, xmlPath, "", false);

                case "Target":
                    return CreateTargetBinding(navigator, xmlPath);

                case "LanguageTable":
                    return Utility.CreateLanguageTableBinding(navigator, xmlPath);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Always translates through ConvertToXmlQuery, whether or not the path contains braces.
        /// </summary>
        internal static XPathNavigator SelectNode(this XPathNavigator navigator, string xmlPath)
        {
            return navigator.SelectSingleNode(Utility.ConvertToXmlQuery(xmlPath));
        }

        private static IBinding CreateTargetBinding(XPathNavigator navigator, string xmlPath)
        {
            // MigratePropertyBinding calls this only after SelectNode has found a node beneath
            // xmlPath + "/Binding", so this node is found with the same translation.
            XPathNavigator bindingNode = navigator.SelectNode(xmlPath + "/Binding");
            var propertyPath = bindingNode.SelectSingleNode(Utility.CreatePropertyQuery("Source") +
                               "/PropertyBinding/" + Utility.CreatePropertyQuery("Field"))?.Value;

            if (string.IsNullOrWhiteSpace(propertyPath))
            {
                return null;
            }

            var targetXmlPath = Utility.GetV24XPathFromPropertyPath(propertyPath);

            // The field path is matched by suffix, so when several mapping XPaths end with it, the
            // order of TargetPropertyMappings decides which one is used.
            var mapping = MigrateServiceTarget.TargetPropertyMappings.FirstOrDefault(x => x.XPath.EndsWith(targetXmlPath));
            if (mapping == null)
            {
                return null;
            }

            // Only the exact text "Both" gives TwoWay; any other value, including an empty or
            // missing direction, gives OneWay.
            var bindingMode = bindingNode.GetStringValueFromProperty("Direction") == "Both"
                ? BindingMode.TwoWay
                : BindingMode.OneWay;

            // Resolves the mapping's backslash-separated property path against the current
            // target's property tree.
            var property = GetPropertyFromPath(Utility.DomainLayer.ProjectService.TargetService.Target, mapping.PropertyPath);

            // The inner Source entry is the dictionary from DictionaryFrom, to which an
            // "Expression" entry of 1 is added, and the cast requires DictionaryFrom to return a
            // Dictionary<string, object>.
            var propertyAsDictionary = new Dictionary<string, object>()
            {
                { "Type", "Binding" },
                { "BindingType", "Target" },
                {
                    "Source",
                        GraphicObjectBindingHelper.DictionaryFrom(
                            Utility.DomainLayer.ProjectService.TargetService.Target, property)
                },
                { "Mode", bindingMode },
            };
            (propertyAsDictionary["Source"] as Dictionary<string, object>).Add("Expression", 1);


            // The resulting shape is { Source: { Type, BindingType, Source, Mode }, Converter }
            // with Converter present only when converter data exists.
            var bindingData = new Dictionary<string, object>();
            bindingData.Add("Source", propertyAsDictionary);

            var converterData = Utility.GetConverterData(bindingNode, out bool isStaticConverter);
            if (converterData != null)
            {
                bindingData.Add("Converter", converterData);
            }

            // The binding is created as type "Target" by the target service's binding service.
            return Utility.DomainLayer.ProjectService.TargetService.BindingService.Create(type: "Target", data: bindingData);
        }
    }
}
