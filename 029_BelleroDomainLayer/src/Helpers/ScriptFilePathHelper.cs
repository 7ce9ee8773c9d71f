/*
 * Finds design-time script files under the application's base directory, and loads a script's
 * value into a script table under a member named after the file's base name.
 */
using System;
using System.IO;
using System.Linq;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;

namespace Bellero.DomainLayer.Helpers
{
    public static class ScriptFilePathHelper
    {
        /// <summary>
        /// Only the files directly in the folder are searched, matching the name without its
        /// extension and ignoring case. The method returns the first match in enumeration order, or
        /// null when the folder does not exist or no file matches.
        /// </summary>
        public static string GetBelleroScriptFilePath(string fileName, params string[] folderNames)
        {
            // Extra folder names are appended in order below DesignTimeScripts\BelleRoScripts.
            string scriptFolder = Path.Combine(new[] { AppDomain.CurrentDomain.BaseDirectory, "DesignTimeScripts", "BelleRoScripts" }.Concat(folderNames).ToArray());
            if (!Directory.Exists(scriptFolder))
            {
                return null;
            }

            return Directory.EnumerateFiles(scriptFolder).FirstOrDefault(x => string.Equals(Path.GetFileNameWithoutExtension(x), fileName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Helper to set script at given path location
        /// </summary>
        public static void SetScript(string path, IScriptTable table, IScriptAccessService scriptAccessor)
        {
            // A null result leaves the table unchanged. For example, a path of "x\Colors.lua" sets
            // the member "Colors", storing the wrapped table when the script is a table and its
            // plain value otherwise.
            IScriptTable t = scriptAccessor.Get(path, false);
            if (t != null)
            {
                if (t.IsTable())
                {
                    table.SetMemberValue(Path.GetFileNameWithoutExtension(path), t.GetWrappedTable());
                }
                else
                {
                    table.SetMemberValue(Path.GetFileNameWithoutExtension(path), t.ToValue());
                }
            }
        }
    }
}
