/*
 * Compiles Lua source text to Lua bytecode with KopiLua and can save it beside the source file.
 * compileLua opens a fresh Lua state for each call and runs pmain under lua_cpcall, passing the
 * source and an output MemoryStream in a Smain object. pmain loads the text and dumps the
 * resulting function through writer into that stream. An empty stream means nothing was compiled.
 */
using System;
using System.IO;
using System.Linq;

using KopiLua;

namespace Bellero.ScriptServices.ScriptHost.Helper
{
    [CoverageExclude]
    public class LuaCompiler
    {
        /// <summary>
        /// Write LuaBinary code to file
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="data"></param>
        public void WriteFile(string relativePath, string data)
        {
            // Only paths ending in ".lua" in any letter case are compiled; any other path writes
            // nothing.
            if (relativePath.EndsWith(".lua", StringComparison.OrdinalIgnoreCase))
            {
                byte[] compileText = compileLua(data);
                if (compileText != null)
                {
                    // Appending "c" turns "scripts/a.lua" into "scripts/a.luac". A null result
                    // from compileLua skips the write.
                    File.WriteAllBytes(relativePath + "c", compileText);
                }
            }
        }
        /// <summary>
        /// With i = -1 this reads the closure on top of the stack, which is the function
        /// luaL_loadstring just pushed.
        /// </summary>
        private static Lua.Proto toproto(Lua.lua_State L, int i) {
            return Lua.clvalue(L.top + i).l.p;
        }
        /// <summary>
        /// Passed to luaU_dump as its strip flag; a nonzero value leaves debug information out of
        /// the dump.
        /// </summary>
        static int stripping = 1;
        /// <summary>
        /// Follows the lua_Writer contract, where 0 means success and nonzero stops the dump.
        /// fwrite returns 1 when the whole block was written; a zero-size block also counts as
        /// success.
        /// </summary>
        private static int writer(Lua.lua_State L, Lua.CharPtr p, uint size, Object u)  {
            Stream strm = u as Stream;
            if(strm == null) return 1;
            if (Lua.fwrite(p, (int)size, 1, strm) == 1 || size == 0)
                return 0;
            return 1;
        }
        /// <summary>
        /// Carries the source text in and the output stream out, through the single userdata
        /// argument of lua_cpcall.
        /// </summary>
        public class Smain {
            public string inputLua;
            public Stream stream;
        }
        private static int pmain(Lua.lua_State L) {
            Smain s = Lua.lua_touserdata(L, 1) as Smain;
            if (s == null) {
                return 1;
            }
            string input = s.inputLua;
            Stream stream = s.stream;
            Lua.Proto f;
            // A nonzero status means the text failed to load. pmain then returns before anything
            // is written, so the stream stays empty and compileLua returns null.
            if (Lua.luaL_loadstring(L, input) != 0) {

                Lua.lua_tostring(L, -1);
                return 1;
            }
            f = toproto(L, -1);
            Lua.lua_lock(L);
            // The dump writes its bytes through writer into the Smain stream.
            Lua.luaU_dump(L, f, new Lua.lua_Writer(writer), stream, stripping);
            Lua.lua_unlock(L);
            return 0;
        }
        /// <summary>
        /// compile lua to lua bin
        /// </summary>
        /// <param name="LuaText"></param>
        /// <returns>null if nothing to compile</returns>
        public byte[] compileLua(string LuaText) {
            Smain s = new Smain();
            MemoryStream stream = new MemoryStream();
            s.inputLua = LuaText;
            s.stream = stream;


            Lua.lua_State L;
            L = Lua.lua_open();
            // The status of the protected call is not checked. Success is judged only by whether
            // bytes reached the stream.
            Lua.lua_cpcall(L, new Lua.lua_CFunction(pmain), s);
            Lua.lua_close(L);
            // An empty stream means a load failure or empty output, and either case gives null.
            if (stream.Length > 0) {
                return stream.ToArray();

            } else {
                return null;
            }
        }
    }
}
