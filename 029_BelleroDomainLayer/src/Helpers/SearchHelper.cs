using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using BindingData = Bellero.DomainLayer.Interface.Models.Binding.IBindingSource;
using Target = Bellero.DomainLayer.Interface.Models.Device.ITarget;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// This util class is used to convert the weakreferenece list into list and to search variables by name.
    /// </summary>
    public static class SearchHelper
    {
        /// <summary>
        /// The lock object.
        /// </summary>
        public static readonly object LockObject = new object();

        /// <summary>
        /// Converts to list.
        /// </summary>
        /// <typeparam name="T">Reference type</typeparam>
        /// <param name="weakCollection">weakcollection</param>
        /// <param name="condition">applies a condition on each item</param>
        /// <returns>Gets the generic list</returns>
        public static IList<T> ConvertToList<T>(WeakCollection<T> weakCollection, Predicate<T> condition = null)
            where T : class
        {
            // A null collection gives null instead of an empty list, so callers must check the
            // result for null.
            if (weakCollection == null)
            {
                return null;
            }

            // The count is only a capacity hint, because the number of items yielded can differ
            // from it.
            var originalCollection = new List<T>(weakCollection.Count);
            foreach (var item in weakCollection)
            {
                if (condition != null)
                {
                    if (condition(item))
                    {
                        originalCollection.Add(item);
                    }
                }
                else
                {
                    originalCollection.Add(item);
                }
            }

            return originalCollection;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="properties">The properties.</param>
        public static void GetProperties(IDictionary<string, object> property, List<string> properties)
        {
            // Walks a chain of one- or two-entry dictionaries. With one entry, its value is added.
            // With two entries, the first value is added and the method recurses into the last
            // value. Dictionaries of any other size add nothing.
            if (property == null)
            {
                return;
            }

            if (properties == null)
            {
                // This new list is local, so anything collected into it is lost to the caller; a
                // caller must pass a list to receive results.
                properties = new List<string>();
            }

            if (property.Count == 1)
            {
                properties.Add(property.First().Value?.ToString());
                return;
            }

            if (property.Count == 2)
            {
                properties.Add(property.First().Value?.ToString());
                GetProperties(property.Last().Value as IDictionary<string, object>, properties);
            }
        }

        /// <summary>
        /// Gets the regex pattern.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Regex Pattern</returns>
        public static string GetRegexPattern(string name)
        {
            // Example: "Tank*" becomes "Tank.*", then is escaped and "\.\*" is turned back into
            // ".*", giving ((^Tank.*)|(\.Tank.*))$ so the name matches at the start or after a
            // dot.
            var pattern = HasWildChar(name) ? ReplaceWildcardWithValidPattern(name) : name;
            // Regex.Escape never returns null, so the empty-string fallback is never used.
            pattern = Regex.Escape(pattern).Replace(@"\.\*", ".*") ?? "";
            pattern = "((^" + pattern + ")|(\\." + pattern + "))$";
            return pattern;
        }

        /// <summary>
        /// Finds the variable objects.
        /// </summary>
        /// <param name="source">The source variable in String format.</param>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="targetService">The target service.</param>
        /// <returns>Matched variable objects.</returns>
        public static IDictionary<int, string> GetVariablesMatchingPattern(string source, IDictionary<string, object> bindingSource, ITargetService targetService)
        {
            ConcurrentDictionary<int, string> variableObjects = new ConcurrentDictionary<int, string>();
            // A null source or a lone "*" returns an empty result, so a bare wildcard never
            // matches every variable.
            if (VariablesIsNotMatchingPattern(source))
            {
                return variableObjects;
            }

            // Wildcard searches ignore bindingSource entirely.
            if (HasWildChar(source))
            {
                GetWildCardVariablesMatchingPattern(source, targetService, variableObjects);
            }
            else
            {
                if (bindingSource == null)
                {
                    GetVariablesMatchingPatternWithoutBindingSource(source, targetService, variableObjects);
                }
                else
                {
                    GetVariablesMatchingPatternWithBindingSource(bindingSource, targetService, variableObjects);
                }
            }

            return variableObjects;
        }

        /// <summary>
        /// Determines whether the pattern contains a wildcard.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <returns><c>true</c> if the pattern contains '*'; otherwise, <c>false</c>.</returns>
        public static bool HasWildChar(this string pattern)
        {
            // Only '*' counts as a wildcard; '?' is treated as a literal character.
            return pattern != null && pattern.Contains("*");
        }

        /// <summary>
        /// Determines whether the variable with the given key is an array element.
        /// </summary>
        /// <param name="variableKey">The variable key.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="variableName">The full name of the variable.</param>
        /// <returns><c>true</c> if the variable name contains an array index; otherwise, <c>false</c>.</returns>
        public static bool IsArrayElement(int variableKey, ITargetService targetService, out string variableName)
        {
            // FindById is dereferenced without a null check, so an unknown key throws.
            variableName = targetService.VariableService.FindById(variableKey).FullName;
            return HasArrayInSource(variableName);
        }

        /// <summary>
        /// Adds the key and values to the dictionary.
        /// </summary>
        /// <typeparam name="T1">The type of the 1.</typeparam>
        /// <typeparam name="T2">The type of the 2.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void SafeAdd<T1, T2>(ref IDictionary<T1, T2> collection, T1 key, T2 value)
                                  where T1 : class
                                  where T2 : class
        {
            // Acts as an upsert: an existing key has its value replaced and no exception is
            // thrown.
            if (collection.ContainsKey(key))
            {
                collection[key] = value;
            }
            else
            {
                collection.Add(key, value);
            }
        }

        /// <summary>
        /// Regexes the for pattern.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <returns>String value</returns>
        public static string SpecialCharacters(string pattern)
        {
            return Regex.Escape(pattern).Replace(@"\.\*", ".*") ?? "";
        }

        /// <summary>
        /// Finds the matching variables.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="variableString">The variable string.</param>
        /// <param name="variableObjects">The variable objects.</param>
        private static void FindMatchedVariables(IVariable result, string[] variableString, IDictionary<int, string> variableObjects)
        {
            if (result == null)
            {
                return;
            }

            // A parent with children is recorded itself and then each child is recorded
            // recursively with the same property name, so a structure brings in all of its
            // members.
            if (result.IsParent && result.Children.Count > 0)
            {
                GetMatchedVariables(variableString, result, variableObjects);
                foreach (var child in result.Children)
                {
                    FindMatchedVariables(child, variableString, variableObjects);
                }
            }
            else
            {
                GetMatchedVariables(variableString, result, variableObjects);
            }
        }

        /// <summary>
        /// Gets the matched variables.
        /// </summary>
        /// <param name="variableString">The variable string.</param>
        /// <param name="result">The result.</param>
        /// <param name="variableObjects">The variable objects.</param>
        private static void GetMatchedVariables(string[] variableString, IVariable result, IDictionary<int, string> variableObjects)
        {
            if (result == null)
            {
                return;
            }

            // The value stored is the property name. It is empty when no property was given, and
            // null when a property was asked for but the variable does not have it. Callers treat
            // null as "no match" and empty as the whole variable.
            if (variableString != null &&
                variableString.Length == 2)
            {
                var varProperty = variableString[1];
                variableObjects[result.Id] = varProperty != string.Empty
                    ? GetMatchingVariableProperty(result.Properties, variableString[1])
                    : varProperty;
            }
            else
            {
                variableObjects[result.Id] = string.Empty;
            }
        }

        /// <summary>
        /// Gets the matching variable property.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="pattern">The pattern.</param>
        /// <returns>String value</returns>
        private static string GetMatchingVariableProperty(IPropertyCollection properties, string pattern)
        {
            if (properties == null)
            {
                return null;
            }

            return properties.FirstOrDefault(x => x.Name == pattern)?.Name;
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Variable Names</returns>
        private static string[] GetVariableName(string source)
        {
            // The name is split at the last dot. For example, "Motor.Speed.Value" gives
            // {"Motor.Speed", "Value"}. A name without a dot returns null.
            string[] variableName = new string[2];
            var lastIndex = source.LastIndexOf('.');

            if (lastIndex == -1)
            {
                return null;
            }

            variableName[0] = source.Substring(0, lastIndex);
            variableName[1] = source.Substring(lastIndex + 1, source.Length - lastIndex - 1);

            return variableName;
        }

        /// <summary>
        /// Gets the variables matching pattern with binding source.
        /// </summary>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="variableObjects">The variable objects.</param>
        private static void GetVariablesMatchingPatternWithBindingSource(IDictionary<string, object> bindingSource, ITargetService targetService, IDictionary<int, string> variableObjects)
        {
            // Any binding that carries an IsArrayIndirect entry is skipped, whatever the entry's
            // value is.
            if (bindingSource.TryGetValue("IsArrayIndirect", out bool isArrayIndirect))
            {
                return;
            }

            if (!bindingSource.TryGetValue("Property", out string propertyName))
            {
                return;
            }

            if (!bindingSource.TryGetValue("VariableName", out string element))
            {
                return;
            }

            var variables = targetService?.VariableService?.FindElementsByName(element);
            if (variables == null || variables.Count == 0)
            {
                return;
            }

            foreach (var variable in variables)
            {
                if (variable != null)
                {
                    // The property is resolved once here and again later in GetMatchedVariables.
                    // An unknown property becomes null at this step, and that null then stays
                    // null.
                    var variableStr = new[]
                    {
                        variable.FullName, propertyName != string.Empty
                            ? GetMatchingVariableProperty(variable.Properties, propertyName)
                            : propertyName
                    };
                    FindMatchedVariables(variable, variableStr, variableObjects);
                }
            }
        }

        /// <summary>
        /// Gets the variables matching pattern without binding source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="variableObjects">The variable objects.</param>
        private static void GetVariablesMatchingPatternWithoutBindingSource(string source, ITargetService targetService, IDictionary<int, string> variableObjects)
        {
            var variableElements = targetService?.VariableService?.FindElementsByName(source);
            // When the whole name is not found as a variable, the text after the last dot is tried
            // as a property of the part before it.
            if (variableElements == null || variableElements.Count == 0)
            {
                string[] variableName = GetVariableName(source);
                if (variableName == null ||
                    ((variableName.Length == 2) && ((variableName[0] == null) || (variableName[1] == null))))
                {
                    return;
                }

                var updatedelementInformation = targetService?.VariableService?.FindElementsByName(variableName[0]);
                if (updatedelementInformation == null || updatedelementInformation.Count == 0)
                {
                    return;
                }

                foreach (var element in updatedelementInformation)
                {
                    FindMatchedVariables(element, variableName, variableObjects);
                }
            }
            else
            {
                foreach (var variable in variableElements)
                {
                    // The whole name matched a variable, so no property is recorded.
                    FindMatchedVariables(variable, null, variableObjects);
                }
            }
        }

        /// <summary>
        /// Gets the wild card variables matching pattern.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="variableObjects">The variable objects.</param>
        private static void GetWildCardVariablesMatchingPattern(string source, ITargetService targetService, IDictionary<int, string> variableObjects)
        {
            var variableElements = targetService?.VariableService?.FindElementsByName(source);

            if (variableElements != null && variableElements.Count > 0)
            {
                foreach (var element in variableElements)
                {
                    GetMatchedVariables(null, element, variableObjects);
                }
            }
        }

        /// <summary>
        /// Variableses the is not matching pattern.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The booleanv value</returns>
        private static bool VariablesIsNotMatchingPattern(string source)
        {
            if (source == null)
            {
                return true;
            }

            // Only a source that is exactly "*" is rejected; a pattern such as "**" is still
            // searched.
            return source.Length == 1 && HasWildChar(source);
        }

        /// <summary>
        /// Finds the alarm group matching the source.
        /// </summary>
        /// <param name="source">The source alarm group name.</param>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="targetService">The target service.</param>
        /// <returns>
        /// Matched alarm group id and name.
        /// </returns>
        public static IDictionary<int, string> GetAlarmTokenMatchingPattern(string source, IDictionary<string, object> bindingSource, ITargetService targetService)
        {
            IDictionary<int, string> variableObjects = new Dictionary<int, string>();
            // AlarmService is dereferenced without a null check. Only an exact group lookup is
            // made, and bindingSource is not used.
            IAlarmGroup result = targetService.AlarmService.FindGroupByName(source);
            if (result != null)
            {
                variableObjects.Add(result.GroupId, result.Name);
            }

            return variableObjects;
        }

        /// <summary>
        /// Gets the key and properties from expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>
        /// Variable Key and Variable properties
        /// </returns>
        public static string GetKeyAndPropertiesFromExpression(string expression, out IList<string> properties)
        {
            // For example, "Var.A.B" returns "Var" with properties ["A", "B"]; a null expression
            // throws.
            var variables = expression.Split('.');
            properties = variables.Skip(1).ToList();
            return variables[0];
        }

        /// <summary>
        /// Gets the variable token matching pattern.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="targetService">The target service.</param>
        /// <returns>Variable token</returns>
        public static IDictionary<int, string> GetVariableTokenMatchingPattern(string source, IDictionary<string, object> bindingSource, ITargetService targetService)
        {
            IDictionary<int, string> variableObjects = new Dictionary<int, string>();

            return variableObjects;
        }

        /// <summary>
        /// Array Element in the source
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The boolean value</returns>
        public static bool HasArrayInSource(string source)
        {
            return source.Contains("[");
        }

        /// <summary>
        /// Determines whether [is matching property name] variableObject.
        /// </summary>
        /// <param name="propertyValue">The expression.</param>
        /// <param name="pattern">The properties.</param>
        /// <returns>
        /// true or false
        /// </returns>
        public static bool IsMatch(string propertyValue, string pattern)
        {
            // The pattern is anchored only at the end, so "Speed" also matches "MotorSpeed".
            pattern = Regex.Escape(pattern).Replace(@"\.\*", ".*") + "$";
            return Regex.IsMatch(propertyValue, pattern);
        }

        /// <summary>
        /// Propertieses the descendants.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="retProperties">The collected properties.</param>
        /// <param name="token">The cancellation token.</param>
        public static void PropertiesDescendantsAndSelf(IPropertyCollectionCore properties, IList<IProperty> retProperties, CancellationToken token)
        {
            foreach (var prop in properties)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Null values and value containers are leaves and are collected. Nested
                // collections and list items are walked, and any other value type is skipped.
                if (prop.Value == null || prop.Value is IValueContainer)
                {
                    retProperties.Add(prop);
                }
                else if (prop.Value is IPropertyCollectionCore collection)
                {
                    PropertiesDescendantsAndSelf(collection, retProperties, token);
                }
                else
                {
                    if (prop.Value is ListValue listValue)
                    {
                        foreach (var item in listValue)
                        {
                            if (token.IsCancellationRequested)
                            {
                                break;
                            }

                            PropertiesDescendantsAndSelf(item, retProperties, token);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is properties matching] [the specified value].
        /// </summary>
        /// <typeparam name="T1">The type of the 1.</typeparam>
        /// <typeparam name="T2">The type of the 2.</typeparam>
        /// <param name="value">The value from the token properties.</param>
        /// <param name="tokenNode">The token node.</param>
        /// <returns>
        ///   <c>true</c> if [is properties matching] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPropertiesMatching<T1, T2>(string value, VariableToken<T1, T2> tokenNode)
            where T1 : IEventSubscribeBase
            where T2 : IEventSubscribeBase
        {
            if (value == null)
            {
                return false;
            }

            // An empty value matches every token. "Value" also matches a token that has no
            // property, so "X" and "X.Value" are treated as the same.
            if (value == string.Empty || (tokenNode.Property == string.Empty && value.Equals("Value", StringComparison.Ordinal)))
            {
                return true;
            }

            return tokenNode.Property.Equals(value, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines whether [is properties matching] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="bindingSource">The binding source.</param>
        /// <returns>The boolean value</returns>
        public static bool IsPropertiesMatching(string value, BindingData bindingSource)
        {
            if (value == null)
            {
                return false;
            }

            if (value == string.Empty)
            {
                return true;
            }

            if (bindingSource?.SourceValue == null)
            {
                return false;
            }

            return bindingSource.SourceValue.TryGetValue("Property", out string propertyName) && value.Equals(propertyName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines whether [is variable name matching] [the specified element name].
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="targetService">The target service.</param>
        /// <returns>
        ///   <c>true</c> if [is variable name matching] [the specified element name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsVariableNameMatching(string elementName, KeyValuePair<int, string> variable, ITargetService targetService)
        {
            var variableName = targetService.VariableService.FindById(variable.Key)?.FullName;
            if (string.IsNullOrEmpty(variableName))
            {
                return false;
            }

            var property = variable.Value;
            if (property == null)
            {
                return false;
            }

            // With no property, the name must be followed by '.' or '['. For example, "Motor"
            // matches "Motor.Speed" and "a+Motor[1]" but not "Motors" or a bare "Motor".
            if (property == string.Empty)
            {
                var prefixPattern = $@"([\[+\-*/\.,]|^){Regex.Escape(variableName)}[\.\[]"; // name: --> . [ 
                return Regex.IsMatch(elementName, prefixPattern);
            }

            variableName = variableName + "." + property;
            // The full "name.property" must sit between operator, bracket, comma or dot
            // boundaries. For example, "Motor.Speed" matches in "x+Motor.Speed*2".
            var pattern = $@"([\[+\-*/\.,]|^){Regex.Escape(variableName)}([,+\-*/\]]|$)"; // name: --> . [ , + - * / ]
            return Regex.IsMatch(elementName, pattern);
        }

        /// <summary>
        /// Determines whether [is variable name matching] [the specified element name].
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="targetService">The target service.</param>
        /// <returns>
        ///   <c>true</c> if [is variable name matching] [the specified element name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsVariableNameMatchingInScript(string elementName, KeyValuePair<int, string> variable, ITargetService targetService)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                return false;
            }

            if (variable.Value == null)
            {
                return false;
            }

            // Unlike the non-script version, FindById is not null-guarded here, so an unknown key
            // throws.
            var variableName = targetService.VariableService.FindById(variable.Key).FullName;

            if (variable.Value == string.Empty)
            {
                // In scripts a bare name also counts as a match, because the end of the text and
                // operators are accepted after it.
                var prefixPattern = $@"([\[+\-*/\.,]|^){Regex.Escape(variableName)}([\.\[,+\-*/\]]|$)"; // name: --> . [ 
                return Regex.IsMatch(elementName, prefixPattern);
            }

            variableName = variableName + "." + variable.Value;
            var pattern = $@"([\[+\-*/\.,]|^){Regex.Escape(variableName)}([,+\-*/\]]|$)"; // name: --> . [ , + - * / ]
            return Regex.IsMatch(elementName, pattern);
        }

        /// <summary>
        /// Replaces the wildcard with valid pattern.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Valid pattern</returns>
        public static string ReplaceWildcardWithValidPattern(string name)
        {
            if (name == null)
            {
                return name;
            }

            return name.Replace("*", ".*");
        }

        /// <summary>
        /// Compares two objects as values of the given type or as sequences of it.
        /// </summary>
        /// <typeparam name="T">The compared type.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns><c>true</c> if both are equal; otherwise, <c>false</c>.</returns>
        public static bool SafeCompare<T>(object source, object target)
        {
            if (source == null || target == null)
            {
                return false;
            }

            // Values are compared as single items first and as sequences second. Two nulls give
            // false.
            if (source is T sourceValue && target is T targetValue)
            {
                return sourceValue.Equals(targetValue);
            }

            if (source is IEnumerable<T> sourceItems && target is IEnumerable<T> targetItems)
            {
                return sourceItems.SequenceEqual(targetItems);
            }

            return false;
        }
    }
}
