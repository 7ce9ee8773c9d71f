// Stand-in for Neo.Lua (Neo.IronLua): LuaResult, the values a Lua call returns.
using System;
using System.Collections.Generic;

namespace Neo.IronLua
{
    public sealed class LuaResult
    {
        public static readonly LuaResult Empty = new LuaResult();

        private readonly object[] values;

        public LuaResult(params object[] values)
        {
            this.values = values ?? new object[] { null };
        }

        /// <summary>A missing value reads as nil.</summary>
        public object this[int index]
        {
            get { return index >= 0 && index < values.Length ? values[index] : null; }
        }

        public int Count
        {
            get { return values.Length; }
        }

        public IReadOnlyList<object> Values
        {
            get { return values; }
        }
    }
}
