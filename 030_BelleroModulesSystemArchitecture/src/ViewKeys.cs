/*
 * Defines the string keys the system architecture module can navigate to, each equal to its own
 * constant's name, and classifies them. IsSupported accepts any of the seven keys, and IsEditor
 * accepts only the three editor keys.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.SystemArchitecture
{
    internal static class ViewKeys
    {
        #region Explorer view keys

        public const string TargetExplorer = nameof(TargetExplorer);
        public const string AllDriverExplorer = nameof(AllDriverExplorer);
        public const string DriverExplorer = nameof(DriverExplorer);
        public const string AccessoryExplorer = nameof(AccessoryExplorer);


        #endregion

        #region Editor view keys

        public const string AllDriverEditor = nameof(AllDriverEditor);
        public const string DriverEditor = nameof(DriverEditor);
        public const string AccessoryEditor = nameof(AccessoryEditor);

        #endregion

        #region local variable

        private static readonly HashSet<string> ExplorerKeys = new HashSet<string>
        {
            TargetExplorer,
            AllDriverExplorer,
            DriverExplorer,
            AccessoryExplorer
        };

        private static readonly HashSet<string> EditorKeys = new HashSet<string>
        {
            AllDriverEditor,
            DriverEditor,
            AccessoryEditor
        };

        #endregion

        /// <summary>
        /// Lookups are exact and case-sensitive. For example, "TargetExplorer" is supported but is
        /// not an editor, and null is neither.
        /// </summary>
        public static Boolean IsSupported(String key) => ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
        public static Boolean IsEditor(String key) => EditorKeys.Contains(key);
    }
}
