// Stand-in for Neo.Lua (Neo.IronLua): Lua, the engine that compiles chunks and creates environments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoonSharp.Interpreter;

namespace Neo.IronLua
{
    public class Lua
    {
        public Lua()
        {
            StandardPackagesPath = "%executingdirectory%;%currentdirectory%";
        }

        /// <summary>Folders that require searches, separated by ';'.</summary>
        public string StandardPackagesPath { get; set; }

        public T CreateEnvironment<T>() where T : LuaGlobal
        {
            return (T)Activator.CreateInstance(typeof(T), this);
        }

        public LuaChunk CompileChunk(string code, string name, LuaCompileOptions options, params KeyValuePair<string, Type>[] args)
        {
            return Compile(code, name, (args ?? Array.Empty<KeyValuePair<string, Type>>()).Select(a => a.Key).ToArray());
        }

        public LuaChunk CompileChunk(TextReader tr, string name, LuaCompileOptions options, params KeyValuePair<string, Type>[] args)
        {
            return CompileChunk(tr.ReadToEnd(), name, options, args);
        }

        internal LuaChunk Compile(string code, string name, string[] parameterNames)
        {
            if (parameterNames.Length > 0)
            {
                // The arguments become locals of the chunk; on the first line, so line numbers stay.
                code = "local " + string.Join(", ", parameterNames) + " = ...; " + code;
            }

            lock (LuaRuntime.SyncRoot)
            {
                // Throws SyntaxErrorException for code that does not parse.
                LuaRuntime.Script.LoadString(code, new Table(LuaRuntime.Script), name);
            }
            return new LuaChunk(this, name, code, parameterNames);
        }

        internal IEnumerable<string> PackageDirectories()
        {
            return (StandardPackagesPath ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p
                    .Replace("%executingdirectory%", AppDomain.CurrentDomain.BaseDirectory)
                    .Replace("%currentdirectory%", Environment.CurrentDirectory));
        }
    }
}
