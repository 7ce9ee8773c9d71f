/*
 * Wraps the given script table object with NeoLuaHelper and returns the wrapper's list of its
 * elements.
 */
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;

namespace Bellero.Modules.ScreenDesign.Services
{
    public static class TableValueHelper
    {
        public static object ToList(object table)
        {
            return NeoLuaHelper.Wrap(table).ToList();
        }
    }
}
