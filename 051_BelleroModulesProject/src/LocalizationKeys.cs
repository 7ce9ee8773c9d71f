namespace Bellero.Modules.Project
{
    /// <summary>
    /// Provides access to the localized text keys.
    /// </summary>
    public static class LocalizationKeys
    {
        #region [Properties]
        /// <summary>
        /// All the keys used for the project translations.
        /// </summary>
        public static readonly string Project = "MNU_PROJECT_LABEL";
        public static readonly string ProjectExplorer = "TAB_PROJECTEXPLORER_TITLE";
        public static readonly string Settings = "TITLE_SETTINGS";
        public static readonly string ManagePinsToolTip = "TBTN_MANAGE_PINS_TOOLTIP";
        /// <summary>
        /// This tooltip and the label below share the same resource key, so they always show the
        /// same text.
        /// </summary>
        public static readonly string ClearPinsToolTip = "BTN_CLEAR_PIN_LABEL";
        public static readonly string ClearPinsLabel = "BTN_CLEAR_PIN_LABEL";
        public static readonly string SelectPinsLabel = "TBLK_SELECT_PINS_LABEL";
        #endregion
    }
}
