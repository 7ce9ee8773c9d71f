namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// Keys of a log's export settings in the runtime Lua table (the LogExport entry). Each key is
    /// the name the runtime reads (the same names the V30 project format gives these elements).
    /// </summary>
    internal static class ExportDataLog
    {
        internal static class Keys
        {
            public const string Enable = "Enable";
            public const string Location = "Location";
            public const string AddDateTime = "AddDateTime";
            public const string AddCheckCode = "AddCheckCode";
            public const string FolderName = "FolderName";
            public const string FileName = "FileName";
            public const string WhenMemoryFull = "WhenMemoryFull";
            public const string WhenNotEnoughSpace = "WhenNotEnoughSpace";
            public const string CheckStatus = "CheckStatus";
            public const string SaveStatusVariable = "SaveStatusVariable";
            public const string ErrorStatusVariable = "ErrorStatusVariable";
        }
    }
}
