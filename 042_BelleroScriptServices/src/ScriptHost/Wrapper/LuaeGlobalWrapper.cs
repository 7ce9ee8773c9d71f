/*
 * Script global wrapper that loads expanded copies of .luae scripts in place of the encrypted
 * files. Each Execute or Require call starts the one-time expansion first, and Require(path)
 * resolves a path through a compiled-table cache shared by all instances, then through the
 * expanded copy of a neighbouring .luae file, and finally through the path itself.
 * DeleteTemporaryFiles compiles any listed scripts that are still uncached before the expanded
 * copies are removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Neo.IronLua;

namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    public class LuaeGlobalWrapper : LuaGlobalWrapper
    {
        /// <summary>
        /// Static, so the remaining files are added to the cache at most once per process.
        /// </summary>
        private static bool addCacheFromAllFilesComplete;
        private static DecryptionAndExpansion decryptionAndExpansion;

        /// <summary>
        /// Shared by every wrapper of this kind: the expanded scripts are cached once per process,
        /// before their temporary copies are deleted.
        /// </summary>
        private static readonly Dictionary<string, LuaTableWrapper> sharedCache = new Dictionary<string, LuaTableWrapper>();

        static LuaeGlobalWrapper()
        {
            decryptionAndExpansion = new DecryptionAndExpansion();
        }

        public LuaeGlobalWrapper(object luaTable, Lua luaEngine, LuaCompileOptions luaCompileOptions)
            : base(luaTable, luaEngine, luaCompileOptions)
        {
            // Replaces the per-instance cache from the base class with the shared dictionary.
            luaTableWrapperCache = sharedCache;
            // Adds the temporary folder to the engine's search path so that require by module name
            // can find the expanded .lua files.
            decryptionAndExpansion.SetTempPath(luaEngine);
        }

        public override void DeleteTemporaryFiles()
        {
            // Must come before the deletion, because the remaining files are compiled from the
            // temporary copies.
            AddRemainingFilesToCache();
            decryptionAndExpansion.DeleteTemporaryFiles();
        }

        public override IScriptTable Execute(string script, params KeyValuePair<string, object>[] args)
        {
            decryptionAndExpansion.ExpansionFiles();
            return base.Execute(script, args);
        }

        public override string GetCurrentTempPath()
        {
            return decryptionAndExpansion.GetTempPath();
        }

        public override IScriptTable Require(Stream stream)
        {
            decryptionAndExpansion.ExpansionFiles();
            return base.Require(stream);
        }

        public override IScriptTable Require(string path, bool useCache = true)
        {
            lock (lockObject)
            {
                // Expansion has to finish before the lookups below, which read files from the
                // temporary folder.
                decryptionAndExpansion?.ExpansionFiles();

                if (!useCache)
                {
                    // Without the cache the path is compiled as given, with no lookup and no
                    // redirect to a .luae copy.
                    var compliedScript = engine.CompileChunk(LoadScript(path), path, compileOptions);
                    return DoChunk(path, compliedScript, useCache);
                }

                string luaePath = Path.ChangeExtension(path, "luae");

                lock (luaTableWrapperCache)
                {
                    if (luaTableWrapperCache.TryGetValue(path, out var luaTableWrapper))
                    {
                        return luaTableWrapper;
                    }

                    // Also checks the .luae form of the path, because AddRemainingFilesToCache
                    // runs its chunks under the encrypted paths.
                    if (luaTableWrapperCache.TryGetValue(luaePath, out luaTableWrapper))
                    {
                        return luaTableWrapper;
                    }
                }

                if (File.Exists(luaePath))
                {
                    var currentPath = decryptionAndExpansion.GetCurrentPath();
                    // The assembly folder in the path is replaced with the temporary folder, e.g.
                    // "<base>\CommonScripts\View.lua" loads "<temp>\CommonScripts\View.lua"; for a
                    // path outside that folder the replacement does nothing and the .lua path
                    // itself is loaded.
                    var tempPath = Path.ChangeExtension(luaePath.Replace(currentPath, decryptionAndExpansion.GetTempPath()), "lua");

                    // The chunk is named after the .luae path, so errors point at the encrypted
                    // source and not at the temporary copy.
                    var compliedScript = engine.CompileChunk(LoadScript(tempPath), luaePath, compileOptions);
                    return DoChunk(path, compliedScript, useCache);
                }

                var currentScript = engine.CompileChunk(LoadScript(path), path, compileOptions);
                return DoChunk(path, currentScript, useCache);
            }
        }

        private void AddRemainingFilesToCache()
        {
            // Does nothing if expansion never ran, because then no temporary copies exist.
            if (decryptionAndExpansion.IsExpansionCompleted() && !addCacheFromAllFilesComplete)
            {
                // Set before the loop, so files that fail are not tried again on a later call.
                addCacheFromAllFilesComplete = true;
                foreach (var filePath in decryptionAndExpansion.GetPrepareAddCacheFiles())
                {
                    lock (luaTableWrapperCache)
                    {
                        // Files already cached under their encrypted path, for example by Require,
                        // are skipped.
                        if (luaTableWrapperCache.TryGetValue(filePath.EncryptFilePath, out var luaTableWrapper))
                        {
                            continue;
                        }
                    }

                    try
                    {
                        string currentScript = LoadScript(filePath.DecryptFilePath);

                        var compiledScript = engine.CompileChunk(currentScript, filePath.DecryptFilePath, compileOptions);

                        DoChunk(filePath.EncryptFilePath, compiledScript, true);
                    }
                    catch (Exception e)
                    {
                        // A failing file is logged with its Lua stack trace and skipped; the rest
                        // are still loaded.
                        Console.WriteLine("Expception: {0}", e.Message);

                        var exceptionData = LuaExceptionData.GetData(e);
                        Console.WriteLine("StackTrace: {0}", exceptionData.GetStackTrace(0, false));
                    }
                }
            }
        }
    }
}
