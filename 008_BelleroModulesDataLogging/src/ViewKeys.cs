/*
 * Defines the four view key strings that the data logging screens accept and splits them into
 * explorer and editor sets. IsSupported accepts a key from either set, and IsEditor only from the
 * editor set. For example, LoggingGroupExplorer is supported but is not an editor.
 */
namespace Bellero.Modules.DataLogging
{
    using System.Collections.Generic;

    internal static class ViewKeys
    {
        #region Fields

        public const string AllLoggingExplorer = "AllLoggingExplorer";
        public const string LoggingGroupExplorer = "LoggingGroupExplorer";
        public const string AllLoggingEditor = "AllLoggingEditor";
        public const string LoggingGroupEditor = "LoggingGroupEditor";

        private static readonly HashSet<string> ExplorerKeys = new HashSet<string> { AllLoggingExplorer, LoggingGroupExplorer };
        private static readonly HashSet<string> EditorKeys = new HashSet<string> { AllLoggingEditor, LoggingGroupEditor };

        #endregion

        #region Methods

        public static bool IsSupported(string key)
        {
            // The sets use the default string comparer, so matching is ordinal and case-sensitive,
            // and a null key yields false.
            return ExplorerKeys.Contains(key) || EditorKeys.Contains(key);
        }

        public static bool IsEditor(string key)
        {
            return EditorKeys.Contains(key);
        }

        #endregion
    }
}
