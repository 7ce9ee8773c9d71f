namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings
{
    public class DownloadBigFilesAllowedSettingProperty : RegistrySetting
    {
        //Used when activated
        private const string ValueTrue = "True";
        
        //Used when NOT activated
        internal const string ValueFalse = "False";

        /// <summary>
        /// Constructor of class DownloadBigFilesAllowedSettingProperty
        /// </summary>
        public DownloadBigFilesAllowedSettingProperty()
            : base(RegistryKeys.RegistryKeyDownloadBigFilesAllowedSetting, ValueTrue)
        {
        }

        /// <summary>
        /// Read value of this settings property and interprets this to return a boolean value
        /// </summary>
        public bool IsActivated
        {
            get {
                // Compared as exact strings, so different casing such as "false" falls to the
                // default branch.
                switch(SettingsValue)
                {
                case ValueFalse:
                   return false;
                case ValueTrue:
                   return true;
                default:
                   // According to specification (23.08.2016) default behaviour should be allowed.
                   // Also check for empty or invalid values.
                   ResetSetting();
                   // ResetSetting writes "True" to the registry to repair the stored value,
                   // and the default value is returned directly.
                   return true;
                }
            }

            set { this.SettingsValue = value ? ValueTrue : ValueFalse; }
        }
    }
}
