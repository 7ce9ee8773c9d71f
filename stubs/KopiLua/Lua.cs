// Stand-in for KopiLua (the Lua 5.1 C API in C#), only what LuaCompiler calls. A plain stand-in for the
// bytecode writer: it checks the chunk's syntax (with the MoonSharp parser) and "dumps" the chunk as its
// source text, which a Lua loader reads as it reads a binary chunk (it tells them apart by the first
// byte). No Lua 5.1 bytecode is produced.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace KopiLua
{
    public partial class Lua
    {
        public const int LUA_ERRRUN = 2;
        public const int LUA_ERRSYNTAX = 3;

        public delegate int lua_CFunction(lua_State L);

        public delegate int lua_Writer(lua_State L, CharPtr p, uint sz, object ud);

        /// <summary>A Lua state: its value stack.</summary>
        public class lua_State
        {
            internal readonly List<object> stack = new List<object>();

            /// <summary>The first free slot; top + (-1) is the value on top.</summary>
            public TValue top
            {
                get { return new TValue(this, stack.Count); }
            }
        }

        /// <summary>A stack slot, with the pointer arithmetic of the C API.</summary>
        public class TValue
        {
            private readonly lua_State state;
            private readonly int index;

            internal TValue(lua_State state, int index)
            {
                this.state = state;
                this.index = index;
            }

            internal object Value
            {
                get { return index >= 0 && index < state.stack.Count ? state.stack[index] : null; }
            }

            public static TValue operator +(TValue value, int offset)
            {
                return new TValue(value.state, value.index + offset);
            }
        }

        /// <summary>A function prototype: here the checked source of a chunk.</summary>
        public class Proto
        {
            internal Proto(string source, string chunkName)
            {
                this.source = source;
                this.chunkName = chunkName;
            }

            internal readonly string source;
            internal readonly string chunkName;
        }

        public class LClosure
        {
            internal LClosure(Proto p)
            {
                this.p = p;
            }

            public Proto p;
        }

        public class Closure
        {
            internal Closure(LClosure l)
            {
                this.l = l;
            }

            public LClosure l;
        }

        /// <summary>A byte buffer with an offset, as C's char pointer.</summary>
        public class CharPtr
        {
            public byte[] chars;
            public int index;

            public CharPtr(byte[] chars)
                : this(chars, 0)
            {
            }

            public CharPtr(byte[] chars, int index)
            {
                this.chars = chars;
                this.index = index;
            }

            public CharPtr(string str)
                : this(Encoding.UTF8.GetBytes(str ?? string.Empty))
            {
            }

            public override string ToString()
            {
                return Encoding.UTF8.GetString(chars, index, chars.Length - index);
            }
        }

        public static lua_State lua_open()
        {
            return new lua_State();
        }

        public static void lua_close(lua_State L)
        {
            L.stack.Clear();
        }

        public static void lua_lock(lua_State L)
        {
            System.Threading.Monitor.Enter(L);
        }

        public static void lua_unlock(lua_State L)
        {
            System.Threading.Monitor.Exit(L);
        }

        /// <summary>Calls func in protected mode with ud as its only argument (light userdata).</summary>
        public static int lua_cpcall(lua_State L, lua_CFunction func, object ud)
        {
            int bottom = L.stack.Count;
            L.stack.Add(ud);
            try
            {
                func(L);
                return 0;
            }
            catch (Exception ex)
            {
                L.stack.RemoveRange(bottom, L.stack.Count - bottom);
                L.stack.Add(ex.Message);
                return LUA_ERRRUN;
            }
        }

        /// <summary>idx counts from 1 at the bottom, or from -1 at the top.</summary>
        public static object lua_touserdata(lua_State L, int idx)
        {
            return Index(L, idx).Value;
        }

        public static CharPtr lua_tostring(lua_State L, int idx)
        {
            var value = Index(L, idx).Value;
            return value == null ? null : new CharPtr(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public static Closure clvalue(TValue o)
        {
            return o.Value as Closure;
        }

        /// <summary>
        /// Loads a chunk: on success pushes the function and returns 0, else pushes the error message
        /// and returns LUA_ERRSYNTAX.
        /// </summary>
        public static int luaL_loadstring(lua_State L, CharPtr s)
        {
            return luaL_loadstring(L, s?.ToString());
        }

        public static int luaL_loadstring(lua_State L, string s)
        {
            const string chunkName = "=?";
            try
            {
                var script = new MoonSharp.Interpreter.Script(MoonSharp.Interpreter.CoreModules.None);
                script.LoadString(s ?? string.Empty, null, chunkName);
            }
            catch (MoonSharp.Interpreter.SyntaxErrorException ex)
            {
                L.stack.Add(ex.DecoratedMessage ?? ex.Message);
                return LUA_ERRSYNTAX;
            }

            L.stack.Add(new Closure(new LClosure(new Proto(s ?? string.Empty, chunkName))));
            return 0;
        }

        /// <summary>
        /// Hands the chunk to writer and returns the writer's first non-zero status; strip is kept for
        /// the callers' form (a source chunk carries no debug information to strip).
        /// </summary>
        public static int luaU_dump(lua_State L, Proto f, lua_Writer w, object data, int strip)
        {
            var bytes = Encoding.UTF8.GetBytes(f.source);
            return w(L, new CharPtr(bytes), (uint)bytes.Length, data);
        }

        /// <summary>Writes count items of size bytes from ptr; returns the number of items written.</summary>
        public static int fwrite(CharPtr ptr, int size, int num, Stream stream)
        {
            int length = size * num;
            if (length == 0)
            {
                return num;
            }
            if (ptr == null || ptr.index + length > ptr.chars.Length)
            {
                return 0;
            }
            stream.Write(ptr.chars, ptr.index, length);
            return num;
        }

        private static TValue Index(lua_State L, int idx)
        {
            return idx > 0 ? new TValue(L, idx - 1) : L.top + idx;
        }
    }
}
