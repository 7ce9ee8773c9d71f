namespace Bellero.DomainLayer.Interface.Defines
{
    /// <summary>
    /// Class which contains the path of the configuration files.
    /// </summary>
    public static class ConfigFileLoader
    {
        /// <summary>
        /// Represents the path of the Default platform configuration content file.
        /// </summary>
        public const string DefaultPlatformContentFile = "Resources/DefaultPlatformContent.xml";

        /// <summary>
        /// Represents the path of the Platform layout configuration file.
        /// </summary>
        public const string PlatformLayoutFile = "Resources/PlatformLayout_Icon.dat";
    }
}
