/*
 * Defines the string keys for the alarm module's views and sorts them into two sets: six explorer
 * keys and five editor keys. The two lookup methods report whether a key is known at all and
 * whether it names an editor.
 */
using System.Collections.Generic;

namespace Bellero.Modules.AlarmManagement
{
    internal static class ViewKeys
    {
        public const string AllAlarmExplorer = "AllAlarmExplorer";
        public const string SystemErrorExplorer = "SystemErrorExplorer";
        public const string AlarmGroupExplorer = "AlarmGroupExplorer";
        public const string BoolAlarmExplorer = "BoolAlarmExplorer";
        public const string LevelAlarmExplorer = "LevelAlarmExplorer";
        public const string OperationLogExplorer = "OperationLogExplorer";

        public const string AllAlarmEditor = "AllAlarmEditor";
        public const string AlarmGroupEditor = "AlarmGroupEditor";
        public const string BoolAlarmEditor = "BoolAlarmEditor";
        public const string LevelAlarmEditor = "LevelAlarmEditor";
        public const string OperationLogEditor = "OperationLogEditor";

        private static readonly HashSet<string> ExplorerKeys = new HashSet<string>()
        {
            AllAlarmExplorer,
            SystemErrorExplorer,
            AlarmGroupExplorer,
            BoolAlarmExplorer,
            LevelAlarmExplorer,
            OperationLogExplorer
        };

        private static readonly HashSet<string> EditorKeys = new HashSet<string>()
        {
            AllAlarmEditor,
            AlarmGroupEditor,
            BoolAlarmEditor,
            LevelAlarmEditor,
            OperationLogEditor,
        };

        /// <summary>
        /// The explorer set is checked first. Matching uses the default ordinal, case-sensitive
        /// comparison, so a key that differs only in case, or a null key, is reported as
        /// unsupported.
        /// </summary>
        public static bool IsSupported(string key) => ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
        /// <summary>
        /// Explorer keys return false here even though IsSupported accepts them.
        /// SystemErrorExplorer has no matching editor key.
        /// </summary>
        public static bool IsEditor(string key) => EditorKeys.Contains(key);
    }
}
