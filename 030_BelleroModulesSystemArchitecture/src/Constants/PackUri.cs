/*
 * Holds string constants: three WPF pack URIs for PNG images compiled into this assembly under
 * Views/Resources, followed by four plain keys.
 */
namespace Bellero.Modules.SystemArchitecture.Constants
{
    public static class PackUri
    {
        public static string AllDriversIcon = "pack://application:,,,/Bellero.Modules.SystemArchitecture;component/Views/Resources/Drivers.png";
        public static string DevicesIcon = "pack://application:,,,/Bellero.Modules.SystemArchitecture;component/Views/Resources/Devices.png";
        public static string DriverIcon = "pack://application:,,,/Bellero.Modules.SystemArchitecture;component/Views/Resources/Driver.png";

        /// <summary>
        /// These four entries are bare names, not pack URIs.
        /// </summary>
        public static string DriverName = "DriverName";
        public static string GenericDirectoryIcon = "Folder";
        public static string SystemConfigurationIcon = "SystemConfiguration";
        public static string Target = "Target";
    }
}
