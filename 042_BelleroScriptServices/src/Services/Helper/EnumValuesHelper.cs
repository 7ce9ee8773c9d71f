/*
 * Finds the enumeration definition for a named property in a script's property specification and
 * turns it into value items. The search runs through the top-level list, an optional parent struct
 * found by name, Struct and ClickTrigger members, and finally the first element of StructList
 * members. A missing script or target table gives an empty list, while a failed search gives null.
 */
using System;
using System.Collections.Generic;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using System.Linq;
using Bellero.SharedInterfaces.Helper;

namespace Bellero.ScriptServices.Services.Helper
{
    public static class EnumValuesHelper
    {
        /// <summary>
        /// An empty parent means no filter, so IsParentSame accepts any struct; a parent struct
        /// without a table value ends the search with null.
        /// </summary>
        public static IEnumerable<IEnumValueItem> GetEnumValues(IScriptTable script, string key, string targetTable, string parent = "")
        {

            if (script == null || !script.ContainsKey(targetTable))
            {
                return new List<IEnumValueItem>();
            }
            // The target entry is invoked rather than read, so it must be a function returning the
            // property list.
            var key_spec = script.Invoke(targetTable);


            //相対特殊値であるか
            var enum_list = GetEnumTable(key_spec.ToList(), key);

            if (enum_list != null)
            {
                return enum_list;
            }

            //親があるならば、親要素で探す
            IScriptTable parentStructType = null;
            if (parent != "")
            {
                parentStructType = GetParentStruct(key_spec, parent);
            }

            // A found parent is searched first and, failing that, its members replace the top
            // level as the scope of the passes below.
            if (parentStructType != null)
            {
                var parentValues = GetStructValue(parentStructType);
                if (parentValues == null)
                {
                    return null;
                }

                enum_list = GetEnumTable(parentValues.ToList(), key);
                if (enum_list != null)
                {
                    return enum_list;
                }

                //見つからない場合、現在の場所から、StructType,ClickTriggerを探す
                key_spec = parentValues;
            }

            //Enumが含まれるStructTypeを探す
            foreach (var structType in key_spec.ToList().Where(x => string.Equals((string)x["Type"].ToValue(), "Struct", StringComparison.Ordinal) || string.Equals((string)x["Type"].ToValue(), "ClickTrigger", StringComparison.Ordinal)))
            {

                // A match counts only inside a struct whose Name equals parent, or in any struct
                // when parent is empty; otherwise the loop moves on.
                var values = GetStructValue(structType);
                if (values != null)
                {
                    enum_list = GetEnumTable(values.ToList(), key);
                    if (enum_list != null)
                    {
                        if (IsParentSame(structType, parent))
                        {
                            return enum_list;
                        }
                    }
                }
            }

            // StructList members are tried only after every Struct and ClickTrigger member failed;
            // the first non-null result wins.
            foreach (var structListType in key_spec.ToList().Where(x => string.Equals((string)x["Type"].ToValue(), "StructList", StringComparison.Ordinal)))
            {
                enum_list = GetStructListEnumTable(structListType, key, parent);
                if (enum_list != null)
                {
                    return enum_list;
                }
            }

            return null;
        }

        /// <summary>
        /// Only the first element of the list's value is examined. If the key is missing there, the
        /// named parent struct beneath it is tried, and the parent check then applies to that
        /// struct instead of the list.
        /// </summary>
        private static IEnumerable<EnumValueItem> GetStructListEnumTable(IScriptTable scriptObject, string key, string parent)
        {
            var structlist = GetStructValue(scriptObject);
            var structTypeValue = structlist?.ToList().FirstOrDefault();
            if (structTypeValue == null)
            {
                return null;
            }

            //StructType値に目的の要素が含まれるか
            var enum_list = GetEnumTable(structTypeValue.ToList(), key);
            if (enum_list == null)
            {
                //ParentがStructType直下のStructならば、
                IScriptTable parentStructType = null;
                if (parent != "")
                {
                    parentStructType = GetParentStruct(structTypeValue, parent);
                }

                if (parentStructType != null)
                {
                    var parentValues = GetStructValue(parentStructType);
                    if (parentValues == null)
                    {
                        return null;
                    }

                    enum_list = GetEnumTable(parentValues.ToList(), key);
                    scriptObject = parentStructType;
                }
            }

            if (enum_list != null)
            {                    
                if (IsParentSame(scriptObject, parent))
                {
                    return enum_list;
                }
            }
            return null;
        }

        private static IScriptTable GetStructValue(IScriptTable structTable)
        {
            var value = structTable["Default"];
            if (!value.IsTable())
            {
                value = structTable["Value"];
            }
            if (!value.IsTable())
            {
                return null;
            }
            return value;
        }

        /// <remarks>structの場合のみ、親要素扱いとする</remarks>
        private static IScriptTable GetParentStruct(IScriptTable scriptProperties, string parentName)
        {
            if (scriptProperties.ContainsKey("Name") && string.Equals(scriptProperties["Name"].ToValue<string>(), parentName, StringComparison.OrdinalIgnoreCase))
            {
                return scriptProperties;
            }

            // Without Default or Value the table itself is iterated as a property list, which is
            // how the top-level list is searched.
            var value = scriptProperties;
            if (scriptProperties.ContainsKey("Default") || scriptProperties.ContainsKey("Value"))
            {
                value = GetStructValue(scriptProperties);
                if (value == null)
                {
                    return null;
                }
                if (value.ToList().Any(x => x["Type"].ToValue<string>() == "Enum" && x["Name"].ToValue<string>() == parentName))
                {
                    return scriptProperties;
                }
            }

            foreach (var elem in value.ToList().Where(x =>
                    x.ContainsKey("Type") && (string.Equals((string)x["Type"].ToValue(), "Struct", StringComparison.OrdinalIgnoreCase)
                    || string.Equals((string)x["Type"].ToValue(), "ClickTrigger", StringComparison.OrdinalIgnoreCase))))
            {
                var result = GetParentStruct(elem, parentName);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private static IEnumerable<EnumValueItem> GetEnumTable(IEnumerable<IScriptTable> props, string key)
        {
            // Matching by Name is ordinal and case-sensitive, unlike the parent lookup, and only
            // the first match is used.
            var keyTable = props.FirstOrDefault(x => x.ContainsKey("Name") && string.Equals((string)x["Name"].ToValue(), key, StringComparison.Ordinal));

            // Each EnumDef entry becomes an item from its integer value with the key passed for
            // both string arguments, so {Red=1} gives (1, Red, Red); the projection is deferred
            // until enumeration.
            return keyTable == null
                ? null
                : keyTable["EnumDef"].ToDictionary().Select(x => new EnumValueItem((int)x.Value.ToValue(), x.Key, x.Key));
        }

        /// <summary>
        /// Null or empty parent accepts any struct; otherwise Name must be non-empty and equal
        /// parent by ordinal, case-sensitive comparison.
        /// </summary>
        private static bool IsParentSame(IScriptTable structType, string parent)
        {
            if (!string.IsNullOrEmpty(parent))
            {
                if (structType.ContainsKey("Name") && !string.IsNullOrEmpty((string)structType["Name"].ToValue()))
                {
                    if (string.Equals((string)structType["Name"].ToValue(), parent))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }
    }
}
