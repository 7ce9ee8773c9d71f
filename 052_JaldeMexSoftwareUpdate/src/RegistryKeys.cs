namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Names of the user settings the update windows keep in the registry.
    /// </summary>
    public static class RegistryKeys
    {
        public const string RegistryKeyAutomaticDownloadSetting = "AutomaticDownload";
        public const string RegistryKeyDownloadBigFilesAllowedSetting = "DownloadBigFilesAllowed";
        public const string RegistryKeyDownloadBigFilesLimitSetting = "DownloadBigFilesLimit";
    }
}
