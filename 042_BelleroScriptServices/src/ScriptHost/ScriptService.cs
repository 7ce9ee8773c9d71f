/*
 * Maps a script language choice to a new global environment or table, handing Lua to the NeoLua
 * helper and returning null for every other language.
 */
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Neo.IronLua;

namespace Bellero.ScriptServices.ScriptHost
{
    public static class ScriptService
    {
        public static IScriptGlobal CreateGlobal(ScriptLanguages language)
        {
            switch (language)
            {
                case ScriptLanguages.Lua:
                    return NeoLuaHelper.CreateGlobal();
                // None and unrecognised enum values both yield null, so callers must check the
                // result before using it.
                case ScriptLanguages.None:
                default:
                    return null;
            }
        }
        public static IScriptTable CreateTable(ScriptLanguages language)
        {
            switch (language)
            {
                case ScriptLanguages.Lua:
                    return NeoLuaHelper.CreateTable();
                case ScriptLanguages.None:
                default:
                    return null;
            }
        }
    }
}
