/*
 * Runs Lua script text, streams and files in one IronLua global environment and returns the first
 * result wrapped as a LuaTableWrapper. Every run holds the instance's lockObject inherited from
 * LuaTableWrapper. Require by path can keep the wrapper of a file's result in a per-instance cache
 * keyed by path, so the file is not run again. Errors raised while running a chunk are written to
 * the console and turn into a null result. Errors from reading or compiling a file leave Require
 * by path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Bellero.ScriptServices.Interfaces.ScriptHost;

using Neo.IronLua;

namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    /// <summary>
    /// script engine wrapper
    /// </summary>
    public class LuaGlobalWrapper : LuaTableWrapper, IScriptGlobal
    {
        /// <summary>
        /// class cache
        /// </summary>
        protected Dictionary<string, LuaTableWrapper> luaTableWrapperCache = new Dictionary<string, LuaTableWrapper>();
        /// <summary>
        /// compile option
        /// </summary>
        protected LuaCompileOptions compileOptions;
        /// <summary>
        /// engine instance
        /// </summary>
        protected Lua engine;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="luaTable">wrapped lua object(LuaGlogal)</param>
        /// <param name="luaEngine">engine instance</param>
        /// <param name="luaCompileOptions">runtime options</param>
        public LuaGlobalWrapper(object luaTable, Lua luaEngine, LuaCompileOptions luaCompileOptions) : base(luaTable)
        {
            // The engine and options are used only by the Require overloads to compile chunks.
            // Execute hands the script text straight to the global.
            engine = luaEngine;
            compileOptions = luaCompileOptions;
        }

        /// <inheritdoc/>
        public virtual void DeleteTemporaryFiles()
        {
        }

        /// <summary>
        /// Folder that expanded scripts are read from; a plain global expands none.
        /// </summary>
        public virtual string GetCurrentTempPath()
        {
            return null;
        }

        /// <inheritdoc/>
        public IScriptTable Execute(string script)
        {
            // Null args takes the empty-argument branch of the overload below.
            return Execute(script, null);
        }

        static int executeCount = 0;

        /// <inheritdoc/>
        public virtual IScriptTable Execute(string script, params KeyValuePair<string, object>[] args)
        {
            // The lock and the module cache are per instance, while executeCount is static and
            // shared by every wrapper.
            lock (lockObject)
            {
                try
                {

                    // Each call gets a distinct chunk name, such as "_execute0.lua" and then
                    // "_execute1.lua".
                    int n = executeCount++;
                    var path = "_execute" + n.ToString(CultureInfo.InvariantCulture) + ".lua";

                    object chunk;
                    // If the wrapped object is not a LuaGlobal, g is null, chunk becomes null and
                    // the call returns null.
                    var g = luaObject as LuaGlobal;
                    if (args != null)
                    {
                        // Element 0 of the returned LuaResult is the chunk's first return value.
                        chunk = g?.DoChunk(script, path, args)[0];
                    }
                    else
                    {
                        chunk = g?.DoChunk(script, path, new KeyValuePair<string, object>[] { })[0];
                    }
                    // A chunk that returns nothing usable gives null rather than a wrapper around
                    // null.
                    return chunk != null ? new LuaTableWrapper(chunk) : null;
                }
                catch (Exception x)
                {
                    // LuaExceptionData adds the Lua-level stack trace to the message. Control then
                    // falls through to return null.
                    Console.WriteLine("Expception: {0}", x.Message);
                    var ld = LuaExceptionData.GetData(x);
                    Console.WriteLine("StackTrace: {0}", ld.GetStackTrace(0, false));
                }
            }
            return null;
        }

        /// <inheritdoc/>
        public virtual IScriptTable Require(System.IO.Stream stream)
        {
            // A null stream returns null without taking the lock.
            if (stream == null)
            {
                return null;
            }
            try
            {
                lock (lockObject)
                {
                    // Disposing the StreamReader also closes the caller's stream.
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        // A new GUID names every chunk, so stream results are never cached and
                        // each call compiles again.
                        var lc = engine.CompileChunk(reader, Guid.NewGuid().ToString(), compileOptions);
                        var res = (luaObject as LuaGlobal)?.DoChunk(lc)[0];
                        return res != null ? new LuaTableWrapper(res) : null;
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine("Expception: {0}", x.Message);
                var ld = LuaExceptionData.GetData(x);
                Console.WriteLine("StackTrace: {0}", ld.GetStackTrace(0, false));
            }
            return null;
        }

        /// <inheritdoc/>
        public virtual IScriptTable Require(string path, bool useCache = true)
        {
            lock (lockObject)
            {
                // A cache hit returns the same wrapper object stored by an earlier run of that
                // exact path string, without reading or running the file.
                if (useCache)
                {
                    lock (luaTableWrapperCache)
                    {
                        if (luaTableWrapperCache.TryGetValue(path, out var lua))
                        {
                            return lua;
                        }
                    }
                    // LoadScript and CompileChunk are not inside a try here, so a missing file or
                    // a syntax error leaves this method as an exception. Errors while running are
                    // caught in DoChunk.
                    var chunk = engine.CompileChunk(LoadScript(path), path, compileOptions);
                    return DoChunk(path, chunk, useCache);

                }
                else
                {
                    // This branch always reads, compiles and runs the file. DoChunk is told not to
                    // store the result.
                    var chunk = engine.CompileChunk(LoadScript(path), path, compileOptions);
                    return DoChunk(path, chunk, useCache);
                }
            }
        }

        ///<inheritdoc />
        public IScriptTable Require(string path, bool useCache, params KeyValuePair<string, object>[] args)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// run lua chunk
        /// </summary>
        /// <param name="path">script file path</param>
        /// <param name="chunk">compiled lua chunk</param>
        /// <param name="cache">caching the LuaTableWrapper instance if true</param>
        /// <returns>result of script. null if run failure</returns>
        protected IScriptTable DoChunk(string path, LuaChunk chunk, bool cache)
        {
            // The message text is passed as the parameter name of ArgumentNullException.
            if (chunk == null)
            {
                throw new ArgumentNullException("CompileChunk was failue. Chunk is null.");
            }
            try
            {
                // Element 0 of the LuaResult is the chunk's first return value.
                object res = (luaObject as LuaGlobal)?.DoChunk(chunk)[0];
                LuaTableWrapper wrapped = res != null ? new LuaTableWrapper(res) : null;
                // Only non-null results are cached. A script that returns nothing is run again on
                // every Require.
                if (cache && res != null)
                {
                    // Each wrapper caches the modules run in its own global; a concurrent load of
                    // the same path replaces the earlier entry.
                    lock (luaTableWrapperCache)
                    {
                        luaTableWrapperCache[path] = wrapped;
                    }
                }
                return wrapped;
            }
            catch (Exception x)
            {
                Console.WriteLine("Expception: {0}", x.Message);
                var ld = LuaExceptionData.GetData(x);
                Console.WriteLine("StackTrace: {0}", ld.GetStackTrace(0, false));
            }
            return null;
        }

        /// <summary>
        /// Load a script content
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>script string</returns>
        protected string LoadScript(string path)
        {
            try
            {
                // The whole file is read as text. A relative path resolves against the process's
                // current directory.
                using (var reader = new System.IO.StreamReader(path))
                {
                    return reader.ReadToEnd();
                }
            }
            catch
            {
                // Any read failure, including a missing file, is replaced by this generic
                // exception, which carries no inner exception.
                throw new Exception("failed to load script file");
            }
        }
    }
}
