/*
 * Lists the view key strings the module handles and sorts them into explorer and editor sets. The
 * screen controller uses IsSupported to accept a key and IsEditor to decide whether navigation
 * opens in editor mode.
 */
using System.Collections.Generic;

namespace Bellero.Modules.UserManagement
{
    static class ViewKeys
    {
        public const string UserSettingsExplorer = "UserSettingsExplorer";
        public const string AllUserExplorer = "AllUserExplorer";
        public const string UserGroupExplorer = "UserGroupExplorer";
        public const string AllUserEditor = "AllUserEditor";
        public const string UserGroupEditor = "UserGroupEditor";

        static readonly HashSet<string> ExplorerKeys =
            new HashSet<string>
            {
                UserSettingsExplorer,
                AllUserExplorer,
                UserGroupExplorer
            };

        static readonly HashSet<string> EditorKeys =
            new HashSet<string>
            {
                AllUserEditor,
                UserGroupEditor
            };

        /// <summary>
        /// Keys outside both sets, including null, are unsupported. Matching is case-sensitive
        /// because the sets use the default string comparer.
        /// </summary>
        public static bool IsSupported(string key)
        {
            return ExplorerKeys.Contains(key)
                || EditorKeys.Contains(key);
        }

        public static bool IsEditor(string key)
        {
            return EditorKeys.Contains(key);
        }
    }
}
