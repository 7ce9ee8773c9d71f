namespace Bellero.Modules.Project
{
    /// <summary>
    /// Provides access to the view keys used within the project explorer
    /// </summary>
    internal static class ViewKeys
    {
        #region [Constants]
        /// <summary>
        /// The project settings explorer
        /// </summary>
        public const string ProjectSettingsExplorer = "ProjectSettingsExplorer";
        #endregion
        #region [Public]
        /// <summary>
        /// Determines whether the specified key is supported.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///   <c>true</c> if the specified key is supported; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSupported(string key)
        {
            // The only supported key is the settings explorer key; the comparison is ordinal and
            // case sensitive.
            return key == ProjectSettingsExplorer;
        }
        /// <summary>
        /// Determines whether the specified key is an editor.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Always <c>false</c>.
        /// </returns>
        public static bool IsEditor(string key)
        {
            // No view in this module is treated as an editor.
            return false;
        }
        #endregion
    }
}
