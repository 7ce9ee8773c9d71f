namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// Keys of the alarm service's runtime Lua tables. Each key is the name the runtime reads
    /// (the same names the V30 project format gives its operation-log elements).
    /// </summary>
    internal static class Alarm
    {
        /// <summary>
        /// The operation log's table.
        /// </summary>
        internal static class OperationLog
        {
            internal static class Keys
            {
                public const string Enable = "Enable";
                public const string TableName = "TableName";
                public const string MaxRecord = "MaxRecord";
                public const string Overwrite = "Overwrite";
                public const string TouchFunction = "TouchFunction";
                public const string NavigationGesture = "NavigationGesture";
                public const string ChangeSecurityStatus = "ChangeSecurityStatus";
                public const string ChangeTargetDateTime = "ChangeTargetDateTime";
                public const string ChangeLanguage = "ChangeLanguage";
                public const string BootShutdownReboot = "BootShutdownReboot";
                public const string ConfigrationScreen = "ConfigrationScreen";
                public const string TransferProject = "TransferProject";
                public const string LogExport = "LogExport";
            }
        }
    }
}
