/*
 * Wraps any value coming out of IronLua, such as a table, a delegate or a primitive, behind
 * IScriptTable. Table operations act on the underlying LuaTable; for a value that is not a table
 * they return false, null or empty collections. Accessors that reach nested values create a new
 * LuaTableWrapper on every call, and wrapping a table folds its metatable's entries into it. Most
 * members lock the per-instance lockObject. The static merge helpers build fresh tables instead of
 * changing their inputs.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Bellero.ScriptServices.Interfaces.ScriptHost;

using Neo.IronLua;

namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    /// <summary>
    /// LuaTable wrapper
    /// </summary>
    public class LuaTableWrapper : IScriptTable
    {
        /// <summary>
        /// wrapped object
        /// </summary>
        protected object luaObject;
        /// <summary>
        /// lock object
        /// </summary>
        protected Object lockObject = new object();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="luaTable">wrapped lua object</param>
        public LuaTableWrapper(object luaTable)
        {
            // Wrapping changes the table itself. Metatable keys that the table lacks are copied
            // in, and the metatable is then removed. For example, {a=1} with metatable {a=2,b=3}
            // becomes {a=1,b=3}, with no metatable. Wrapping the metatable first applies the same
            // folding to the metatable's own metatable.
            luaObject = luaTable;
            var table = luaObject as LuaTable;
            if (table != null)
            {
                if (table.MetaTable != null)
                {
                    // MergeWithoutLock is used because the instance is still being built and
                    // cannot be shared yet.
                    MergeWithoutLock(new LuaTableWrapper(table.MetaTable));
                    table.MetaTable = null;
                }
            }
        }

        /// <inheritdoc/>
        public IEnumerable<IScriptTable> Children
        {
            get
            {
                lock (lockObject)
                {
                    var tbl = luaObject as LuaTable;
                    if (tbl == null)
                    {
                        return new List<IScriptTable>().AsEnumerable();
                    }
                    // Only the array part is listed. Keyed entries are not included. ToArray
                    // builds the list while the lock is still held.
                    return tbl.ArrayList.Select(x => new LuaTableWrapper(x)).ToArray().AsEnumerable<IScriptTable>();
                }
            }
        }

        public IScriptTable this[object key]
        {
            get
            {
                lock (lockObject)
                {
                    var tbl = luaObject as LuaTable;
                    // A missing key yields a wrapper around null, whose Type() is "nil". A value
                    // that is not a table yields null instead.
                    return tbl != null ? new LuaTableWrapper(tbl[key]) : null;
                }
            }
        }

        /// <inheritdoc/>
        public bool AddArrayItem(object item)
        {
            var tbl = luaObject as LuaTable;
            if (tbl != null)
            {
                // Appends to the array part, so the item takes the next integer index.
                tbl.ArrayList.Add(item);
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public bool ContainsKey(string key)
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl == null)
                {
                    return false;
                }
                // Keys keep their Lua type here, so a number key 1 does not match the string "1".
                return tbl.Values.Keys.Contains(key);
            }
        }

        /// <inheritdoc/>
        public object GetWrappedTable()
        {
            // Returns null when the wrapped value is not a table, as ToData relies on.
            return luaObject as LuaTable;
        }

        /// <inheritdoc/>
        public IScriptTable Invoke(string function, params object[] args)
        {
            LuaResult res;
            lock (lockObject)
            {
                res = null;
                // Type() takes lockObject again. Monitor allows this on the same thread, so the
                // call does not block.
                if (string.IsNullOrEmpty(function) && Type() == "function")
                {
                    var del = luaObject as Delegate;
                    if (del != null)
                    {
                        // A delegate whose result is not a LuaResult makes the call return null.
                        res = del.DynamicInvoke(args) as LuaResult;
                    }
                    if (res == null)
                    {
                        return null;
                    }
                }
                else
                {
                    var tbl = luaObject as LuaTable;
                    if (tbl == null)
                    {
                        return null;
                    }
                    // Looks up the member by name and calls it through dynamic dispatch with the
                    // given arguments.
                    res = (tbl[function] as dynamic).DynamicInvoke(args);
                }
            }
            // Only the first return value is kept. A value that is already an IScriptTable is
            // returned as it is; any other value is wrapped.
            return res[0] as IScriptTable ?? new LuaTableWrapper(res[0]);
        }

        /// <inheritdoc/>
        public bool IsTable()
        {
            lock (lockObject)
            {
                return luaObject is LuaTable;
            }
        }

        /// <inheritdoc/>
        public IDictionary<string, object> Mapping()
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl == null)
                {
                    // A wrapper that holds another IScriptTable forwards the request to it.
                    var tabl = luaObject as IScriptTable;
                    if(tabl != null)
                    {
                        return tabl.Mapping();
                    }
                    return new Dictionary<string, object>();
                }
                // Keys become strings through ToString. If two keys print the same, such as number
                // 1 and string "1", ToDictionary throws ArgumentException.
                return tbl.Values.ToDictionary(x => x.Key.ToString(), x => _Mapping(x.Value));
            }
        }

        /// <inheritdoc/>
        public IScriptTable Merge(params IScriptTable[] args)
        {
            // An empty list, or any argument that is not a LuaTableWrapper, including null, makes
            // the merge do nothing and return this.
            if (args.Length == 0 || args.Any(t => !(t is LuaTableWrapper)))
            {
                return this;
            }
            lock (lockObject)
            {
                MergeCore(args);
            }
            return this;
        }

        /// <inheritdoc/>
        public bool RemoveArrayItem(object item)
        {
            var tbl = luaObject as LuaTable;
            // Returns false for a value that is not a table, or when the item is not found in the
            // array part.
            return tbl != null && tbl.ArrayList.Remove(item);
        }

        /// <inheritdoc/>
        public void SetMemberFunction(string funcName, object retValue)
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl == null)
                {
                    return;
                }
                // The defined function ignores its arguments and always returns the value captured
                // here.
                Func<LuaResult> d = () => new LuaResult(retValue);
                tbl.DefineFunction(funcName, d, false);
            }
        }

        /// <inheritdoc/>
        public void SetMemberValue(string memberName, object value)
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl == null)
                {
                    return;
                }
                tbl.SetMemberValue(memberName, value, false, true);
            }
        }

        /// <inheritdoc/>
        public IDictionary<string, object> StringMapping()
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl == null)
                {
                    var tabl = luaObject as IScriptTable;
                    if (tabl != null)
                    {
                        // This fallback calls Mapping, not StringMapping, so strings from that
                        // source come back without quotes.
                        return tabl.Mapping();
                    }
                    return new Dictionary<string, object>();
                }
                // A string value abc comes back as "abc" with the quotes included. Other values
                // and key conversion follow Mapping.
                return tbl.Values.ToDictionary(x => x.Key.ToString(), x => _StringMapping(x.Value));
            }
        }

        /// <inheritdoc/>
        public object ToData()
        {
            // Choosing by IsTable keeps ToValue from throwing on tables.
            if (IsTable())
            {
                return GetWrappedTable();
            }
            return ToValue();
        }

        /// <inheritdoc/>
        public IDictionary<string, IScriptTable> ToDictionary()
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl == null)
                {
                    return new Dictionary<string, IScriptTable>();
                }
                // Each value is wrapped, so nested tables stay tables, and their metatables are
                // folded in on wrapping.
                return tbl.Values.ToDictionary(x => x.Key.ToString(), x => new LuaTableWrapper(x.Value) as IScriptTable);
            }
        }

        /// <inheritdoc/>
        public IList<IScriptTable> ToList()
        {
            lock (lockObject)
            {
                var tbl = luaObject as LuaTable;
                if (tbl != null)
                {
                    // Unlike Children, this walks every entry, both array and keyed.
                    return tbl.Values.Select(x => new LuaTableWrapper(x.Value) as IScriptTable).ToList();
                }
                return new List<IScriptTable>();
            }
        }

        /// <inheritdoc/>
        public object ToValue()
        {
            lock (lockObject)
            {
                if (luaObject is LuaTable)
                {
                    // Tables must be fetched through GetWrappedTable or ToData.
                    throw new Exception("ToValue method is can not return LuaTable. Use GetWrappedTable method instead.");
                }
                return luaObject;
            }
        }

        /// <inheritdoc/>
        public T ToValue<T>()
        {
            lock (lockObject)
            {
                if (luaObject is LuaTable)
                {
                    throw new Exception("ToValue method is can not return LuaTable. Use GetWrappedTable method instead.");
                }
                // A mismatch returns default(T) instead of converting. For example, a Lua number
                // held as double asked for as int gives 0.
                if (!(luaObject is T))
                {
                    return default(T);
                }
                return (T)luaObject;
            }
        }

        /// <inheritdoc/>
        public string Type()
        {
            lock (lockObject)
            {
                if (luaObject == null)
                {
                    return "nil";
                }
                if (luaObject is Delegate)
                {
                    return "function";
                }
                if (luaObject is LuaTable)
                {
                    return "table";
                }
                if (luaObject is bool)
                {
                    return "boolean";
                }
                if (luaObject is string)
                {
                    return "string";
                }
                // Only int, double and long count as numbers. Other numeric types such as float or
                // short fall through to "userdata".
                if (luaObject is int || luaObject is double || luaObject is long)
                {
                    return "number";
                }
                return "userdata";
            }
        }

        /// <summary>
        /// マージした上でテーブルをソートする。
        /// </summary>
        /// <param name="tables"></param>
        /// <returns></returns>
        internal static IScriptTable MergeAndSortTable(params IScriptTable[] tables)
        {
            // Null or no tables yields a wrapper around a new empty table.
            if (tables == null || tables.Length == 0)
            {
                return new LuaTableWrapper(new LuaTable());
            }

            var newtable = new LuaTable();
            int index = 0;
            foreach (var arg in tables)
            {
                var tbl = arg as LuaTableWrapper;
                if (tbl == null)
                    continue;
                var table = tbl.luaObject as LuaTable;
                if (table == null)
                    continue;
                foreach (var item in table)
                {
                    // Keys are discarded and values get new indices 1, 2, 3 and so on in visiting
                    // order. Two tables of 2 and 3 entries give indices 1 to 5. No values are
                    // compared.
                    newtable[++index] = item.Value;
                }
            }

            return new LuaTableWrapper(newtable);
        }

        /// <summary>
        /// 複数のテーブルをマージして一つのテーブルに。
        /// </summary>
        /// <param name="tables"></param>
        /// <returns></returns>
        internal static IScriptTable MergeTable(params IScriptTable[] tables)
        {
            // Null or no tables yields a wrapper around a new empty table.
            if (tables == null || tables.Length == 0)
            {
                return new LuaTableWrapper(new LuaTable());
            }

            var newtable = new LuaTable();
            foreach (var arg in tables)
            {
                var tbl = arg as LuaTableWrapper;
                if (tbl == null)
                    continue;
                var table = tbl.luaObject as LuaTable;
                if (table == null)
                    continue;
                foreach (var item in table)
                {
                    // Later tables overwrite earlier ones on equal keys, so {a=1} then {a=2} gives
                    // a=2. Merge instead keeps the existing value.
                    newtable[item.Key] = item.Value;
                }
            }

            return new LuaTableWrapper(newtable);
        }

        /// <summary>
        /// convert from Neo.IronLua.LuaTable to Dictionary mapping
        /// </summary>
        private object _Mapping(object obj)
        {
            // Each top-level value starts with an empty set of tables on the current path.
            return _Mapping(obj, new HashSet<LuaTable>());
        }

        /// <summary>
        /// convert nested tables, leaving a table that is already on the current path as it is
        /// </summary>
        private object _Mapping(object obj, HashSet<LuaTable> path)
        {
            var tbl = obj as LuaTable;
            // Recurses into nested tables; a table already being mapped higher up is returned unmapped.
            if (tbl == null || !path.Add(tbl))
            {
                return obj;
            }
            var map = tbl.Values.ToDictionary(x => x.Key.ToString(), x => _Mapping(x.Value, path));
            // The table leaves the path once it is mapped. A table reached twice through sibling
            // keys is mapped both times; only cycles stop the recursion.
            path.Remove(tbl);
            return map;
        }

        /// <summary>
        /// convert from Neo.IronLua.LuaTable to Dictionary mapping if string, update add double quotation
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private object _StringMapping(object obj)
        {
            var tbl = obj as LuaTable;
            if (tbl == null)
            {
                // Only values whose exact type is string are quoted. Numbers and booleans pass
                // through unchanged.
                if (obj?.GetType() == typeof(string))
                {
                    return string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\"", obj);
                }
                return obj;
            }
            return tbl.Values.ToDictionary(x => x.Key.ToString(), x => _StringMapping(x.Value));
        }

        /// <summary>
        /// merge function core
        /// </summary>
        /// <param name="args">array of IScriptTable</param>
        private void MergeCore(IScriptTable[] args)
        {
            foreach (var table in args)
            {
                // A wrapper whose value is not a table returns null here and is skipped.
                var src = table.GetWrappedTable() as LuaTable;
                if (src == null)
                {
                    continue;
                }
                // Copying the entries first lets the loop write into the target even when the
                // source is the same table.
                foreach (var t in src.Values.ToArray())
                {
                    // Keys are compared and stored with their original type, and nested tables
                    // are stored as the underlying LuaTable.
                    var tbl = luaObject as LuaTable;
                    // Keys already present in the target are left untouched, so the first value
                    // seen wins.
                    if (tbl != null && !tbl.Values.ContainsKey(t.Key))
                    {
                        tbl[t.Key] = t.Value;
                    }
                }
            }
        }

        /// <summary>
        /// merge table method without lock
        /// </summary>
        /// <param name="args">array of IScriptTable</param>
        /// <returns>self instance</returns>
        private IScriptTable MergeWithoutLock(params IScriptTable[] args)
        {
            // Uses the same argument check as Merge but takes no lock.
            if (args.Length == 0 || args.Any(t => !(t is LuaTableWrapper)))
            {
                return this;
            }

            MergeCore(args);
            return this;
        }
    }
}
