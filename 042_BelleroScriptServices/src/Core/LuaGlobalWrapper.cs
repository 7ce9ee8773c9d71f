/*
 * Wraps a Neo.IronLua global table so scripts can be run from a string, a stream or a file path,
 * with each non-null first return value wrapped as a LuaTableWrapper. Every entry point runs its
 * chunk against the same LuaGlobal, so globals set by one script are visible to later ones. The
 * Execute and Require methods hold the inherited lockObject while compiling and running. The
 * path-based Require keeps a static cache keyed by path that every instance shares, so a cached
 * file is not run again. Errors while running a chunk go to LuaExceptionData.GetData and the call
 * returns null; in the path-based Require, opening and compiling the file happen outside that
 * handler.
 */
using Bellero.ScriptServices.Interfaces;
using Neo.IronLua;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Bellero.ScriptServices.Core
{
    /// <summary>
    /// グローバールスクリプトを表すクラスです。
    /// </summary>
    public class LuaGlobalWrapper
        : LuaTableWrapper, IScriptGlobal
    {
        /// <summary>
        /// Static, so cached results are shared by every wrapper for the life of the process; keys
        /// are the path strings exactly as passed, so two spellings of one file are cached
        /// separately.
        /// </summary>
        private static readonly Dictionary<string, LuaTableWrapper> luaTableWrapperCache = new Dictionary<string, LuaTableWrapper>();

        /// <summary>
        /// コンパイル時のオプションです。
        /// </summary>
        protected LuaCompileOptions compileOptions;

        /// <summary>
        /// Luaエンジンです。
        /// </summary>
        protected Lua engine;

        /// <summary>
        /// Static counter that gives each Execute chunk its own name, such as _execute0.lua then
        /// _execute1.lua; it is only set in the static constructor and incremented after that.
        /// </summary>
        private static int executeCount;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="luaTable">グローバルのLuaテーブルです。</param>
        /// <param name="luaEngine">Luaのエンジンです。</param>
        /// <param name="luaCompileOptions">スクリプトコンパイル時の設定です。</param>
        public LuaGlobalWrapper(object luaTable, Lua luaEngine, LuaCompileOptions luaCompileOptions)
            : base(luaTable)
        {
            this.engine = luaEngine;
            this.compileOptions = luaCompileOptions;
        }

        static LuaGlobalWrapper()
        {
            executeCount = 0;
        }

        /// <summary>
        /// 一時ファイルをすべて削除します。
        /// </summary>
        public virtual void DeleteTemporaryFiles()
        {
        }

        /// <summary>
        /// スクリプトを実行します。
        /// </summary>
        /// <param name="script">実行するスクリプトです。</param>
        /// <returns>実行した結果です。</returns>
        public IScriptTable Execute(string script)
        {
            // Passes null, so the overload below substitutes an empty argument list.
            return this.Execute(script, null);
        }

        /// <summary>
        /// スクリプトを実行します。
        /// </summary>
        /// <param name="script">実行するスクリプトです。</param>
        /// <param name="args">引数のペアです。</param>
        /// <returns>実行した結果です。</returns>
        public virtual IScriptTable Execute(string script, params KeyValuePair<string, object>[] args)
        {
            lock (this.lockObject)
            {
                try
                {
                    // The counter is read before it is incremented, so the first call is named
                    // _execute0.lua; invariant culture keeps the digits plain in any locale.
                    var name = "_execute" + executeCount++.ToString(CultureInfo.InvariantCulture) + ".lua";

                    // The null-conditional covers the whole chain: if luaObject is not a
                    // LuaGlobal, result is null and neither DoChunk nor the [0] index runs.
                    // Otherwise the script is compiled and run with args bound, and only its first
                    // return value is kept.
                    dynamic result = (this.luaObject as LuaGlobal)?.DoChunk(script, name, args ?? Array.Empty<KeyValuePair<string, object>>())[0];
                    return result == null ? null : new LuaTableWrapper(result);
                }
                catch (Exception ex)
                {
                    // The exception is handed to LuaExceptionData.GetData and not rethrown, so
                    // control falls through to return null.
                    var data = LuaExceptionData.GetData(ex);
                }

                return null;
            }
        }

        /// <summary>
        ///  スクリプトをストリームから読み込み実行、もしくは前実行した結果を返します。
        /// </summary>
        /// <param name="stream">スクリプトを格納するストリームです。</param>
        /// <returns>実行した結果です。</returns>
        public virtual IScriptTable Require(Stream stream)
        {
            // A null stream yields null before any lock is taken.
            if (stream == null)
            {
                return null;
            }

            try
            {
                lock (this.lockObject)
                {
                    // Disposing the reader also closes the caller's stream.
                    using (var sr = new StreamReader(stream))
                    {
                        // A fresh GUID names each stream chunk, and stream results are never put
                        // in the path cache.
                        var chunk = this.engine.CompileChunk(sr, Guid.NewGuid().ToString(), this.compileOptions);
                        dynamic result = (this.luaObject as LuaGlobal)?.DoChunk(chunk, Array.Empty<object>())[0];
                        return result == null ? null : new LuaTableWrapper(result);
                    }
                }
            }
            catch (Exception ex)
            {
                var data = LuaExceptionData.GetData(ex);
            }

            return null;
        }

        /// <summary>
        /// スクリプトをパスから読み込み実行、もしくは前実行した結果を返します。
        /// </summary>
        /// <param name="path">スクリプトを格納するファイルパスです。</param>
        /// <param name="useCache">キャッシュを使うかどうか</param>
        /// <returns>実行した結果です。</returns>
        public virtual IScriptTable Require(string path, bool useCache = true)
        {
            lock (this.lockObject)
            {
                // With caching off the file is compiled and run again every time, and DoChunk is
                // told not to store the result, so an existing cache entry for this path is
                // neither used nor replaced.
                if (!useCache)
                {
                    using (var sr = File.OpenText(path))
                    {
                        var chunk = this.engine.CompileChunk(sr, path, this.compileOptions);

                        return this.DoChunk(path, chunk, useCache);
                    }
                }

                // A hit returns the stored wrapper, so the file's top-level code does not run
                // again and later edits to the file are not seen.
                if (luaTableWrapperCache.TryGetValue(path, out var cache))
                {
                    return cache;
                }
                else
                {
                    using (var sr = File.OpenText(path))
                    {
                        var chunk = this.engine.CompileChunk(sr, path, this.compileOptions);

                        return this.DoChunk(path, chunk, useCache);
                    }
                }
            }
        }

        /// <summary>
        /// スクリプトを実行します。
        /// </summary>
        /// <param name="path">スクリプトを格納するファイルパスです。</param>
        /// <param name="chunk">コンパイル済みスクリプト</param>
        /// <param name="cache">スクリプトのキャッシュを行う場合はtrueを指定してください。</param>
        protected IScriptTable DoChunk(string path, LuaChunk chunk, bool cache)
        {
            if (chunk == null)
            {
                throw new ArgumentNullException("CompileChunk was failue. Chunk is null.");
            }

            try
            {
                dynamic result = (this.luaObject as LuaGlobal)?.DoChunk(chunk, Array.Empty<object>())[0];
                var retval = result == null ? null : new LuaTableWrapper(result);
                // A null result is not cached, so a script that returns nothing runs again on the
                // next cached request for its path.
                if (cache && result != null)
                {
                    luaTableWrapperCache.Add(path, retval);
                }
                return retval;
            }
            catch (Exception ex)
            {
                var data = LuaExceptionData.GetData(ex);
            }

            return null;
        }
    }
}
