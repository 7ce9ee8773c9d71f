using Bellero.ScriptServices.Interfaces.ScriptHost;

namespace Bellero.ScriptServices
{
    /// <summary>
    /// Gives the designer its scripts: resources run once and cached, and the global script table.
    /// </summary>
    public interface IScriptProvider
    {
        IScriptTable Get(string resourceName, bool returnStructAsTable = false, bool useCache = true);

        /// <summary>
        /// A member of the global script table, or the whole table for a null or empty name.
        /// </summary>
        IScriptTable GetGlobal(string resourceName);
    }
}
