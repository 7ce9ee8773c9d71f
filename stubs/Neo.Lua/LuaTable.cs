// Stand-in for Neo.Lua (Neo.IronLua): LuaTable, a Lua table seen from the CLR, kept in a MoonSharp table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoonSharp.Interpreter;

namespace Neo.IronLua
{
    public class LuaTable : IEnumerable<KeyValuePair<object, object>>
    {
        internal readonly Table Table;
        private readonly ArrayView arrayList;

        public LuaTable()
            : this(new Table(LuaRuntime.Script))
        {
        }

        internal LuaTable(Table table)
        {
            Table = table;
            arrayList = new ArrayView(this);
            LuaRuntime.Register(table, this);
        }

        /// <summary>
        /// MoonSharp's Table.Get and Table.Set are raw accesses, so this indexer never consults an
        /// __index or __newindex metamethod set through MetaTable, whereas Neo.IronLua's LuaTable
        /// indexer does fall back to those metamethods.
        /// </summary>
        public object this[object key]
        {
            get
            {
                lock (LuaRuntime.SyncRoot)
                {
                    return key == null ? null : LuaRuntime.ToClr(Table.Get(LuaRuntime.ToLua(key)));
                }
            }
            set
            {
                lock (LuaRuntime.SyncRoot)
                {
                    Table.Set(LuaRuntime.ToLua(key), LuaRuntime.ToLua(value));
                }
            }
        }

        public LuaTable MetaTable
        {
            get
            {
                var meta = Table.MetaTable;
                return meta == null ? null : LuaRuntime.Wrap(meta);
            }
            set
            {
                Table.MetaTable = value?.Table;
            }
        }

        /// <summary>The array part (keys 1..n); changes go to the table.</summary>
        public IList<object> ArrayList
        {
            get { return arrayList; }
        }

        /// <summary>A copy of all members, keys to values, in the table's order.</summary>
        public IDictionary<object, object> Values
        {
            get
            {
                var values = new Dictionary<object, object>();
                foreach (var pair in this)
                {
                    values[pair.Key] = pair.Value;
                }
                return values;
            }
        }

        public void DefineFunction(string functionName, Delegate function, bool ignoreCase = false)
        {
            SetMemberValue(functionName, function, ignoreCase, true);
        }

        /// <summary>
        /// Sets a member; with ignoreCase an existing key that differs only in case is replaced.
        /// Tables hold no metamethods through this path, so rawSet changes nothing here.
        /// </summary>
        public void SetMemberValue(string memberName, object value, bool ignoreCase = false, bool rawSet = false)
        {
            lock (LuaRuntime.SyncRoot)
            {
                object key = memberName;
                if (ignoreCase)
                {
                    key = Table.Keys
                        .Where(k => k.Type == DataType.String && string.Equals(k.String, memberName, StringComparison.OrdinalIgnoreCase))
                        .Select(k => (object)k.String)
                        .FirstOrDefault() ?? memberName;
                }
                this[key] = value;
            }
        }

        public IEnumerator<KeyValuePair<object, object>> GetEnumerator()
        {
            List<KeyValuePair<object, object>> pairs;
            lock (LuaRuntime.SyncRoot)
            {
                pairs = Table.Pairs
                    .Where(p => p.Value.Type != DataType.Nil && p.Value.Type != DataType.Void)
                    .Select(p => new KeyValuePair<object, object>(LuaRuntime.ToClr(p.Key), LuaRuntime.ToClr(p.Value)))
                    .ToList();
            }
            return pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private sealed class ArrayView : IList<object>
        {
            private readonly LuaTable owner;

            public ArrayView(LuaTable owner)
            {
                this.owner = owner;
            }

            public int Count
            {
                get { lock (LuaRuntime.SyncRoot) { return owner.Table.Length; } }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public object this[int index]
            {
                get
                {
                    if (index < 0 || index >= Count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    return owner[index + 1];
                }
                set
                {
                    if (index < 0 || index >= Count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    owner[index + 1] = value;
                }
            }

            public void Add(object item)
            {
                lock (LuaRuntime.SyncRoot)
                {
                    owner[Count + 1] = item;
                }
            }

            public void Clear()
            {
                lock (LuaRuntime.SyncRoot)
                {
                    for (int i = Count; i >= 1; i--)
                    {
                        owner[i] = null;
                    }
                }
            }

            public bool Contains(object item)
            {
                return IndexOf(item) >= 0;
            }

            public void CopyTo(object[] array, int arrayIndex)
            {
                foreach (var item in this)
                {
                    array[arrayIndex++] = item;
                }
            }

            public IEnumerator<object> GetEnumerator()
            {
                var items = new List<object>();
                lock (LuaRuntime.SyncRoot)
                {
                    int count = Count;
                    for (int i = 1; i <= count; i++)
                    {
                        items.Add(owner[i]);
                    }
                }
                return items.GetEnumerator();
            }

            public int IndexOf(object item)
            {
                int index = 0;
                foreach (var value in this)
                {
                    if (Equals(value, item))
                    {
                        return index;
                    }
                    index++;
                }
                return -1;
            }

            /// <summary>Shifts the later items up, as Lua's table.insert does.</summary>
            public void Insert(int index, object item)
            {
                lock (LuaRuntime.SyncRoot)
                {
                    int count = Count;
                    if (index < 0 || index > count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    for (int i = count; i > index; i--)
                    {
                        owner[i + 1] = owner[i];
                    }
                    owner[index + 1] = item;
                }
            }

            public bool Remove(object item)
            {
                lock (LuaRuntime.SyncRoot)
                {
                    int index = IndexOf(item);
                    if (index < 0)
                    {
                        return false;
                    }
                    RemoveAt(index);
                    return true;
                }
            }

            /// <summary>Shifts the later items down, as Lua's table.remove does.</summary>
            public void RemoveAt(int index)
            {
                lock (LuaRuntime.SyncRoot)
                {
                    int count = Count;
                    if (index < 0 || index >= count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    for (int i = index + 1; i < count; i++)
                    {
                        owner[i] = owner[i + 1];
                    }
                    owner[count] = null;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
