using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Wrapper;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// This class updates properties with Design time metadata
    /// </summary>
    public class DesignTimeMetadata : IDesignTimeMetadata
    {
        /// <summary>
        /// Cache of flattened metadata per content type; each entry is built once and then reused
        /// for every later Update call with that type.
        /// </summary>
        private ConcurrentDictionary<string, Dictionary<string, DesignTimePropertyMetadata>> metadataCache;
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DesignTimeMetadata()
        {
            this.metadataCache = new ConcurrentDictionary<string, Dictionary<string, DesignTimePropertyMetadata>>();
        }

        /// <summary>
        /// Update meta data for a list of properties
        /// </summary>
        /// <param name="scriptInfo">information about script file</param>
        /// <param name="props">Design time properties</param>
        /// <param name="type">Content type</param>
        public void Update(IScriptAccessInfo scriptInfo, IEnumerable<IProperty> props, string type)
        {
            // Metadata for a type is read from the script only on the first call; later calls with
            // the same type skip the script entirely, even if scriptInfo differs.
            if (!this.metadataCache.TryGetValue(type, out Dictionary<string, DesignTimePropertyMetadata> metaDataDict))
            {
                metaDataDict = new Dictionary<string, DesignTimePropertyMetadata>();
                // When the script has no entry for the key, an empty dictionary is still cached,
                // so every property of this type falls back to parent or default values.
                if (scriptInfo.Script.ContainsKey(scriptInfo.Key))
                {
                    var defTables = scriptInfo.Script.Invoke(scriptInfo.Key).ToList();
                    LoadMetaData(metaDataDict, defTables, string.Empty);
                }

                // TryAdd leaves an entry that another thread added first in place, so concurrent
                // first calls may each build a dictionary and use their own copy.
                this.metadataCache.TryAdd(type, metaDataDict);
            }

            // Keys start with an empty prefix so that top-level property names match the top-level
            // script names.
            this.updateProperty(props, metaDataDict, string.Empty);
        }

        /// <summary>
        /// Check if the script includes any meta data attribute
        /// </summary>
        /// <param name="dataTable">Design Script</param>
        /// <returns>True if any metadata is present else false</returns>
        private static bool IsAttributeExist(IDictionary<string, object> dataTable)
        {
            // A table counts as metadata when any one of these keys is present. "Items" is
            // included so that a container entry is registered even without flags of its own.
            return dataTable.ContainsKey("IsBindingSource")
                   || dataTable.ContainsKey("IsBindingTarget")
                   || dataTable.ContainsKey("Hidden")
                   || dataTable.ContainsKey("IsOperationTarget")
                   || dataTable.ContainsKey("Items");
        }

        /// <summary>
        /// Recursive function to populate the metaDataDictionary
        /// </summary>
        /// <param name="defDict">Design time meta data</param>
        /// <param name="definitions">Design Script</param>
        /// <param name="prefix">Prefix of the design script table</param>
        private static void LoadMetaData(Dictionary<string, DesignTimePropertyMetadata> defDict, IList<IScriptTable> definitions, string prefix)
        {
            // Keys are the parent names concatenated with no separator. For example, "Content"
            // with an item "Color" gives the key "ContentColor".
            foreach (var item in definitions)
            {
                if (item.GetWrappedTable() is IDictionary<string, object> luaObject)
                {
                    if (luaObject.ContainsKey("Name") && IsAttributeExist(luaObject))
                    {
                        var name = luaObject["Name"].ToString();
                        // Add throws if two tables produce the same concatenated key.
                        defDict.Add(FormattableString.Invariant($"{prefix}{name}"), new DesignTimePropertyMetadata(luaObject));
                    }

                    if (luaObject.ContainsKey("Items"))
                    {
                        // This line reads "Name" without the ContainsKey check used above, so a
                        // table with "Items" but no "Name" throws here.
                        var itemName = luaObject["Name"].ToString();
                        LoadMetaData(defDict, new LuaTableWrapper(luaObject["Items"]).ToList(), FormattableString.Invariant($"{prefix}{itemName}"));
                    }
                }
            }
        }

        /// <summary>
        /// Made as private to avoid other class or entity to update properties
        /// </summary>
        /// <param name="props">Design time properties</param>
        /// <param name="metaDataDict">Design time meta data</param>
        /// <param name="prefix">Prefix of the design time meta data</param>
        private void updateProperty(IEnumerable<IProperty> props, Dictionary<string, DesignTimePropertyMetadata> metaDataDict, string prefix)
        {
            foreach (var item in props)
            {
                // The key is built the same way as in LoadMetaData, so the two prefixing schemes
                // must stay identical for lookups to match.
                if (metaDataDict.TryGetValue(FormattableString.Invariant($"{prefix}{item.Name}"), out DesignTimePropertyMetadata metadata))
                {
                    // Operation target, or source together with target, gives ReadWrite; source
                    // alone gives ReadOnly; otherwise None. The check below then turns target-only
                    // into WriteOnly.
                    item.Bindable = metadata.IsOperationTarget ? Bindable.ReadWrite : metadata.IsBindingSource && metadata.IsBindingTarget ? Bindable.ReadWrite : metadata.IsBindingSource ? Bindable.ReadOnly : Bindable.None;
                    if (metadata.IsBindingTarget && !metadata.IsBindingSource)
                    {
                        item.Bindable = Bindable.WriteOnly;
                    }

                    // Hidden is only ever switched on here, so a property that is already hidden
                    // stays hidden even when the metadata says false.
                    if (!item.Hidden)
                    {
                        item.Hidden = metadata.Hidden;
                    }
                }
                else if (item.Parent != null)
                {
                    // A property without its own metadata inherits from its parent. Parents are
                    // processed before their children, so the parent's values are already final at
                    // this point.
                    item.Bindable = item.Parent.Bindable;
                    item.Hidden = item.Parent.Hidden;
                }
                else
                {
                    item.Bindable = Bindable.None;
                    item.Hidden = false;
                }

                // The recursion passes the full accumulated name as the prefix, matching the
                // nesting of the script's Items.
                this.updateProperty(item.Children, metaDataDict, FormattableString.Invariant($"{prefix}{item.Name}"));
            }
        }
    }
}
