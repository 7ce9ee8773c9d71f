namespace Bellero.DomainLayer.Services.Target
{
    /// <summary>
    /// Names of the target's property groups and properties (a ';' joins a group to its property in a
    /// property path), the target's file in the project and the id of the one target a project has.
    /// </summary>
    public static class TargetDefines
    {
        public const string FileName = "Target.dat";

        public const int DefaultTargetId = 1;

        public const string Properties = "Properties";

        public const string TargetInfo = "TargetInfo";

        public const string RuntimeSeries = "RuntimeSeries";

        public const string RuntimeModel = "RuntimeModel";

        public const string Resolution = "Resolution";

        public const string Orientation = "Orientation";

        public const string Perferences = "Preferences";

        public const string TargetName = "TargetName";

        public const string ModelName = "ModelName";

        public const string EnableHardwareConfiguration = "EnableHardwareConfiguration";

        public const string EnableEthernetDownload = "EnableEthernetDownload";

        public const string SecurityLevel = "SecurityLevel";

        public const string Transfer = "Transfer";

        public const string TransferType = Transfer + ";Type";

        public const string OPCSettings = "OPCSettings";

        public const string EnableOPCSetting = "EnableOPCSetting";

        public const string WebServer = "WebServer";

        public const string Enable = "Enable";

        public const string IsEthernetSupport = "IsEthernetSupport";

        /// <summary>
        /// Matched against upper-cased port names.
        /// </summary>
        public const string Ethernet = "ETHERNET";
    }
}
