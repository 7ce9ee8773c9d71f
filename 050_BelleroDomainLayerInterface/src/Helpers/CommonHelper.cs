namespace Bellero.DomainLayer.Interface.Helpers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.ScriptServices.Interfaces.ScriptHost;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;


    /// <summary>
    /// Common helper class
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// Separator chars to identify the child string
        /// </summary>
        private static readonly char[] childStartIndicators = new[] { '.', '[' };

        /// <summary>
        /// Converts a boolean to a lower cased string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>lower cased string for a boolean, otherwise the value itself</returns>
        public static object ConvertBoolToLowCaseString(this object value)
        {
            // bool.ToString yields "True"/"False"; lowering gives "true"/"false" so script and
            // JSON consumers see literal booleans.
            if (value is bool)
            {
                return value.ToString().ToLowerInvariant();
            }

            return value;
        }

        /// <summary>
        /// Gets the next available identifier.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <param name="newId">new identifier.</param>
        /// <param name="oldId">old identifier.</param>
        /// <returns>Next Available Id</returns>
        public static int GetNextAvailableId(IEnumerable<int> ids, int newId, int oldId)
        {
            // The old id is the fallback, returned when newId equals oldId or when no usable id is
            // found.
            int nextAvailableId = oldId;

            // The direction of the edit picks the search direction: a larger newId scans upward
            // from oldId + 1, a smaller one scans downward from oldId - 1.
            if (newId > oldId)
            {
                // The first value missing from ids wins, so with ids {1,2,3,5}, oldId 2 and newId
                // 9 the result is 4, not 9.
                for (int counter = oldId + 1; counter < int.MaxValue; counter++)
                {
                    // Contains on a plain IEnumerable may enumerate the whole sequence for every
                    // candidate, so long runs of taken ids cost quadratic time.
                    if (!ids.Contains(counter))
                    {
                        nextAvailableId = counter;
                        break;
                    }
                }
            }
            else if (newId < oldId)
            {
                // Scanning down can pass zero into negative values; the check below rejects those.
                for (int counter = oldId - 1; counter > int.MinValue; counter--)
                {
                    if (!ids.Contains(counter))
                    {
                        nextAvailableId = counter;
                        break;
                    }
                }
            }

            // Ids must stay positive: a downward scan from 1, or one that only finds free values
            // at or below zero, keeps oldId instead.
            if (nextAvailableId <= 0)
            {
                return oldId;
            }

            return nextAvailableId;
        }

        /// <summary>
        /// Gets the next variable binding source parent.
        /// </summary>
        /// <param name="currentVariableBindingSourceParent">The current variable binding source parent.</param>
        /// <param name="nextBindingSource">The next binding source.</param>
        /// <returns>
        /// Next Variable Binding Source Parent
        /// </returns>
        public static string GetNextVariableBindingSourceParent(string currentVariableBindingSourceParent, string nextBindingSource)
        {
            // The dot count of the current parent decides how deep the next parent goes; -1 when
            // it has no dot.
            int startIndex = currentVariableBindingSourceParent.LastIndexOf('.');

            // A dot position beyond the next source's length would make IndexOfAny throw, so the
            // whole next source is returned.
            if (startIndex >= nextBindingSource.Length)
            {
                return nextBindingSource;
            }

            // Searches for the next '.' or '[' after the current parent's last dot. Example:
            // parent "A.B", next "A.C.D" gives start 2, a match at 3, and the result "A.C".
            int firstIndex = nextBindingSource.IndexOfAny(childStartIndicators, startIndex < 0 ? 0 : startIndex + 1);

            return firstIndex == -1 ? nextBindingSource : nextBindingSource.Substring(0, firstIndex);
        }

        /// <summary>
        /// Gets the paste data count.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// Paste Data Count
        /// </returns>
        // CSpell:ignore VarList
        public static int GetPasteDataCount(string data)
        {
            int result = 0;

            // Input that does not deserialize to a dictionary counts as zero pasted variables.
            if (JsonHelper.Deserialize(data) is Dictionary<string, object> deserializedVarList)
            {
                result = GetPasteVariablesCount(deserializedVarList);
            }

            return result;
        }

        /// <summary>
        /// Gets the paste variables count.
        /// </summary>
        /// <param name="deserializedVarList">The deserialized variable list.</param>
        /// <returns>
        /// Paste Variables Count
        /// </returns>
        public static int GetPasteVariablesCount(Dictionary<string, object> deserializedVarList)
        {
            int varCount = 0;

            // A missing "Variables" key gives zero; its value is assumed to be an IList and the
            // cast throws otherwise.
            if (deserializedVarList.TryGetValue("Variables", out object variables))
            {
                foreach (var variable in (IList)variables)
                {
                    varCount += GetCount(variable);
                }
            }

            return varCount;
        }

        /// <summary>
        /// Gets the properties data from script.
        /// </summary>
        /// <param name="definitionsTable">Definitions Table</param>
        /// <param name="valuesTable">Values Table</param>
        /// <returns>
        /// Properties Data From Script
        /// </returns>
        public static IList<object> GetPropertiesDataFromScript(IScriptTable definitionsTable, IScriptTable valuesTable)
        {
            var propertyValuesData = new List<object>();
            // Each definition row must carry both Name and Type; a definition with no matching
            // entry in the values table is dropped from the result.
            var propertyDefinitions = definitionsTable.ToList();
            var propertyValues = valuesTable.ToDictionary();

            foreach (var propertyDefinition in propertyDefinitions)
            {
                if (propertyDefinition.ContainsKey("Name") && propertyDefinition.ContainsKey("Type"))
                {
                    var propertyName = propertyDefinition["Name"].ToValue().ToString();
                    var propertyType = propertyDefinition["Type"].ToValue().ToString();

                    if (propertyValues.ContainsKey(propertyName))
                    {
                        var propertyValueDefinition = propertyValues[propertyName];
                        var propertyValuesModel = new Dictionary<string, object> { { "Name", propertyName }, { "Type", propertyType } };

                        if (propertyValueDefinition.IsTable())
                        {
                            // A List value is read as a sequence of single-entry tables; only the
                            // first pair of each entry is kept, and SubType falls back to
                            // "String".
                            if (propertyType == "List")
                            {
                                var subType = propertyDefinition.ContainsKey("SubType") ? propertyDefinition["SubType"].ToValue().ToString() : "String";
                                propertyValuesModel.Add("SubType", subType);
                                var listItems = new List<object>();
                                foreach (var entry in propertyValueDefinition.ToList())
                                {
                                    var valuePair = entry.ToDictionary().First();
                                    listItems.Add(new Dictionary<string, object> { { valuePair.Key, valuePair.Value.ToValue() } });
                                }

                                propertyValuesModel.Add("Default", listItems);
                            }
                            else if (propertyType == "StructList")
                            {
                                if (propertyDefinition.ContainsKey("Sort"))
                                {
                                    propertyValuesModel.Add("Sort", propertyDefinition["Sort"]);
                                }

                                // Each struct item is converted with the first entry of the
                                // definition's Default as its template, recursing once per item. A
                                // StructList definition with no Default key throws here.
                                var template = propertyDefinition["Default"].ToList().FirstOrDefault();
                                var structListItemList = new List<object>();
                                foreach (var item in propertyValueDefinition.ToList())
                                {
                                    structListItemList.Add(GetPropertiesDataFromScript(template, item));
                                }

                                propertyValuesModel.Add("Default", structListItemList);
                            }
                            else
                            {
                                // Any other table-valued property needs a Default table to serve
                                // as its nested definitions; without one the property is skipped
                                // entirely.
                                if (!propertyDefinition.ContainsKey("Default"))
                                {
                                    continue;
                                }

                                var defaultTable = propertyDefinition["Default"];
                                propertyValuesModel.Add("Default", GetPropertiesDataFromScript(defaultTable, propertyValueDefinition));
                            }
                        }
                        else
                        {
                            var defaultValue = propertyValueDefinition.ToValue();
                            // Serializable values are stored by their saved "Value" entry rather
                            // than the object itself.
                            if (defaultValue is IDictionarySerializer serializable)
                            {
                                propertyValuesModel.Add("Default", serializable.GetSaveDictionary()["Value"]);
                            }
                            else
                            {
                                propertyValuesModel.Add("Default", defaultValue);
                            }
                        }

                        propertyValuesData.Add(propertyValuesModel);
                    }
                }
            }

            return propertyValuesData;
        }

        /// <summary>
        /// Get Property From Collection
        /// </summary>
        /// <param name="properties">Properties model</param>
        /// <param name="propertyName">Property Name</param>
        /// <returns>
        /// Property
        /// </returns>
        public static IProperty GetPropertyFromCollection(IPropertyCollectionCore properties, string propertyName)
        {
            // The search is depth-first and returns the first match. Leaf and list properties
            // match by name, while nested collections are only searched through and are never
            // returned themselves.
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            foreach (IProperty property in properties)
            {
                if (property.Value == null || property.Value is IValueContainer)
                {
                    if (property.Name == propertyName)
                    {
                        return property;
                    }
                }
                else if (property.Value is IPropertyCollectionCore)
                {
                    var propertyFromCollection = GetPropertyFromCollection(property.Value as IPropertyCollectionCore, propertyName);
                    if (propertyFromCollection != null)
                    {
                        return propertyFromCollection;
                    }
                }
                else if (property.Value is IListProperty && property.Name == propertyName)
                {
                    return property;
                }
            }

            // Not found
            return null;
        }

        /// <summary>
        /// Gets the root parent.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>
        /// Root Parent Variable
        /// </returns>
        public static IVariable GetRootParent(this IVariable variable)
        {
            // Follows Parent links up to the top. A null variable returns null, and a parent that
            // is not an IVariable ends the walk with null.
            if (variable?.Parent == null)
            {
                return variable;
            }
            else
            {
                variable = GetRootParent(variable.Parent as IVariable);
            }

            return variable;
        }

        /// <summary>
        /// Gets the save dictionary helper.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="model">The model.</param>
        /// <returns>
        /// Save Dictionary
        /// </returns>
        public static IDictionary<string, object> GetSaveDictionaryHelper(IDictionary<string, object> data, IDataModel model)
        {
            var properties = new List<object>();
            if (model.Properties != null)
            {
                // Properties with a null Value are left out of the save; every other property must
                // implement IDictionarySerializer, or the cast throws.
                properties.AddRange(model.Properties.Where(x => x.Value != null).Select(item =>
                {
                    return item.GetSaveDictionary();
                }));
            }

            // "Properties" is always written, even when empty. "Children" is written only when
            // there are property objects, and a key already present in data makes Add throw.
            data.Add("Properties", properties);

            if (model.PropertyObjects != null && model.PropertyObjects.Count > 0)
            {
                var children = model.PropertyObjects.Select(item =>
                {
                    return item.GetSaveDictionary();
                }).ToList();

                data.Add("Children", children);
            }

            return data;
        }

        /// <summary>
        /// Gets the script path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="type">The type.</param>
        /// <param name="directories">The directories.</param>
        /// <returns>
        /// Script Path
        /// </returns>
        public static string GetScriptPath(string fileName, string type, params string[] directories)
        {
            var result = (string)null;
            if (directories != null && directories.Length != 0)
            {
                // Directories are tried in order and the first existing file wins; null is
                // returned when nothing matches.
                foreach (var directory in directories)
                {
                    var scriptPath = Path.Combine(directory, type);
                    if (!string.IsNullOrEmpty(scriptPath))
                    {
                        var fullScriptFilePath = Path.Combine(scriptPath, fileName);
                        if (File.Exists(fullScriptFilePath))
                        {
                            return fullScriptFilePath;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handles the initial screen identifier.
        /// </summary>
        /// <param name="panelId">The panel identifier.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="screenDesignItemType">Type of the screen design item.</param>
        public static void HandleInitialScreenId(int panelId, ITreeModel folder, ScreenDesignItemType screenDesignItemType)
        {
            // Only screens affect the initial screen; the panel id is passed as both arguments of
            // the folder call.
            if (screenDesignItemType == ScreenDesignItemType.Screen)
            {
                (folder as IScreenFolderModel)?.HandleInitialScreenId(panelId, panelId);
            }
        }

        /// <summary>
        /// Handles the initial screen identifier.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public static void HandleInitialScreenId(IPropertyObject folder)
        {
            if (folder != null)
            {
                if (folder.Type == ScreenDesignItemType.Folder.ToString() || folder.Type == ScreenDesignItemType.FirstLevelFolder.ToString())
                {
                    // Indexing and unboxing assume the property exists and holds an int.
                    if (folder.Properties["InitialScreenID"] != null)
                    {
                        int selectedInitialScreenId = (int)folder.Properties["InitialScreenID"];
                        if (folder is IUniverseItem uniFolder)
                        {
                            var screenIds = uniFolder.Children.OfType<IPanelTreeModel>().Select(x => x.PanelId);

                            // With no valid initial screen selected, the second child panel is
                            // chosen, so at least two panel children are required; otherwise the
                            // selected id is applied as it stands.
                            if (selectedInitialScreenId <= 0 && screenIds.Count() > 1)
                            {
                                folder.Properties["InitialScreenID"] = screenIds.ElementAt(1);
                            }
                            else
                            {
                                CommonHelper.HandleInitialScreenId(selectedInitialScreenId, folder as ITreeModel, ScreenDesignItemType.Screen);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Screen Design Item Type</returns>
        public static ScreenDesignItemType Parse(this string type)
        {
            if (type != null)
            {
                // Enum.TryParse also accepts numeric strings, including numbers with no named
                // member, and is case-sensitive here.
                if (Enum.TryParse(type, out ScreenDesignItemType designItemtype))
                {
                    return designItemtype;
                }
            }

            return ScreenDesignItemType.Invalid;
        }

        /// <summary>
        /// Gets the descendants and current property.
        /// </summary>
        /// <param name="properties">Collection of properties.</param>
        /// <param name="retProperties">Ref to Collection of properties</param>
        public static void PropertiesDescendantsAndSelf(IPropertyCollectionCore properties, IList<IProperty> retProperties)
        {
            // This flattens the same way as GetPropertyFromCollection: leaves and list properties
            // are added, nested collections are expanded in place, and other value types are
            // skipped.
            foreach (IProperty data in properties)
            {
                if (data.Value == null || data.Value is IValueContainer)
                {
                    retProperties.Add(data);
                }
                else if (data.Value is IPropertyCollectionCore)
                {
                    PropertiesDescendantsAndSelf(data.Value as IPropertyCollectionCore, retProperties);
                }
                else if (data.Value is IListProperty)
                {
                    // Add items found on List
                    retProperties.Add(data);
                }
            }
        }

        /// <summary>
        /// Trims the specified TargetString.
        /// </summary>
        /// <param name="target">source variable</param>
        /// <param name="specific">source Specific String</param>
        /// <returns>trimmed value</returns>
        public static string TrimFirstSpecificString(string target, string specific)
        {
            // A null target is returned unchanged; the comparison is ordinal and case-sensitive.
            if (target?.StartsWith(specific, StringComparison.Ordinal) == true)
            {
                return target.Remove(0, specific.Length);
            }

            return target;
        }

        /// <summary>
        /// Trims the specified property.
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        /// <returns>
        /// Trimmed Property
        /// </returns>
        public static string TrimProperty(this string sourceValue)
        {
            // Drops the last member segment: "A.B.C" becomes "A.B". Text without a dot is returned
            // as is.
            var lastDotIndex = sourceValue.LastIndexOf('.');
            return lastDotIndex != -1 ? sourceValue.Substring(0, lastDotIndex) : sourceValue;
        }

        /// <summary>
        /// Trims the string literal.
        /// </summary>
        /// <param name="expressionSourceDictionary">The expression source dictionary.</param>
        public static void TrimStringLiteral(ref IDictionary<string, object> expressionSourceDictionary)
        {
            var constant = expressionSourceDictionary["ConstantValue"].ToString();
            // Trim removes double quotes only at the ends. A character literal such as 'a' loses
            // its own quotes, while a single quote inside a string is escaped, because the formula
            // wraps the text in single quotes: "it's" becomes it\'s.
            var isCharacter = constant.Length > 2 && constant[0] == '\'' && constant[constant.Length - 1] == '\'';
            if (constant.Contains("\""))
            {
                constant = constant.Trim('\"');
            }

            if (isCharacter)
            {
                constant = constant.Substring(1, constant.Length - 2);
            }
            else if (constant.Contains("'"))
            {
                constant = constant.Replace("'", "\\'");
            }

            expressionSourceDictionary["ConstantValue"] = constant;
        }

        /// <summary>
        /// Trims the suffix for UDT Property User/Cache variable and also
        /// for bool in primitive variables if used.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <returns>trimmed value</returns>
        public static string TrimValueSuffix(this string value)
        {
            var result = value;
            if (!string.IsNullOrEmpty(value))
            {
                // Only the last ".Value" is removed, ignoring case, and it may sit mid-string:
                // "X.Value.Y" becomes "X.Y".
                var index = value.LastIndexOf(".Value", StringComparison.OrdinalIgnoreCase);

                // Remove ".Value" keyword for all other variable
                if (index != -1)
                {
                    result = value.Remove(index, ".Value".Length).Insert(index, string.Empty);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>
        /// Count
        /// </returns>
        private static int GetCount(object variable)
        {
            var count = 0;            
            // Leaves count as one each. A node with a non-null Children list counts only its
            // descendants, so an empty Children list counts zero.
            if (variable is IDictionary<string, object> dictionary && dictionary.TryGetValue("Children", out object children) && children != null)
            {
                foreach (var child in (IList<object>)children)
                {
                    count += GetCount(child);
                }
            }
            else
            {
                count++;
            }

            return count;
        }
    }
}
