// Stand-in for Neo.Lua (Neo.IronLua): LuaGlobal, one global environment with Lua's standard library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoonSharp.Interpreter;

namespace Neo.IronLua
{
    public class LuaGlobal : LuaTable
    {
        private readonly Lua lua;
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>(StringComparer.Ordinal);

        public LuaGlobal(Lua lua)
            : base(new Table(LuaRuntime.Script))
        {
            this.lua = lua ?? throw new ArgumentNullException(nameof(lua));
            lock (LuaRuntime.SyncRoot)
            {
                foreach (var pair in LuaRuntime.Script.Globals.Pairs.ToList())
                {
                    Table.Set(pair.Key, pair.Value);
                }
                Table.Set("_G", DynValue.NewTable(Table));
            }
            DefineFunction("require", new Func<string, object>(require));
        }

        public Lua Lua
        {
            get { return lua; }
        }

        public LuaResult DoChunk(string code, string name, params KeyValuePair<string, object>[] args)
        {
            args = args ?? Array.Empty<KeyValuePair<string, object>>();
            var chunk = lua.Compile(code, name, args.Select(a => a.Key).ToArray());
            return DoChunk(chunk, args.Select(a => a.Value).ToArray());
        }

        public LuaResult DoChunk(LuaChunk chunk, params object[] args)
        {
            if (chunk == null)
            {
                throw new ArgumentNullException(nameof(chunk));
            }

            // Syntax errors come out as MoonSharp's SyntaxErrorException and run-time errors as
            // ScriptRuntimeException, not as Neo.Lua's LuaParseException and LuaRuntimeException.
            DynValue function;
            lock (LuaRuntime.SyncRoot)
            {
                function = LuaRuntime.Script.LoadString(chunk.Code, Table, chunk.ChunkName);
            }
            return LuaRuntime.Call(function, args ?? Array.Empty<object>());
        }

        /// <summary>
        /// Runs a module file once per environment and gives back what it returned (true for
        /// nothing). The name is a path below one of the engine's package folders, with or without
        /// ".lua"; '/' and '\' both separate folders.
        /// </summary>
        public object require(string modname)
        {
            if (string.IsNullOrEmpty(modname))
            {
                throw new ArgumentNullException(nameof(modname));
            }

            lock (LuaRuntime.SyncRoot)
            {
                if (loaded.TryGetValue(modname, out var cached))
                {
                    return cached;
                }

                var fileName = FindModule(modname);
                if (fileName == null)
                {
                    throw new FileNotFoundException("module '" + modname + "' not found", modname);
                }

                var chunk = lua.Compile(File.ReadAllText(fileName), fileName, Array.Empty<string>());
                var result = DoChunk(chunk, modname)[0] ?? true;
                loaded[modname] = result;
                return result;
            }
        }

        private string FindModule(string modname)
        {
            var relative = modname.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            var names = relative.EndsWith(".lua", StringComparison.OrdinalIgnoreCase)
                ? new[] { relative }
                : new[] { relative + ".lua", relative.Replace('.', Path.DirectorySeparatorChar) + ".lua" };

            if (Path.IsPathRooted(relative))
            {
                return names.FirstOrDefault(File.Exists);
            }

            return lua.PackageDirectories()
                .SelectMany(dir => names.Select(n => Path.Combine(dir, n)))
                .FirstOrDefault(File.Exists);
        }
    }
}
