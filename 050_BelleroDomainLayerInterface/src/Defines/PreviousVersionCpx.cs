namespace Bellero.DomainLayer.Interface.Defines
{
    /// <summary>
    /// contains string values for file operations required in importing of complex object files
    /// </summary>
    public static class PreviousVersionCpx
    {
        /// <summary>
        /// The leading dot is included here, unlike OutputNameDefinitions.PanelExtension.
        /// </summary>
        public const string ReadExtension = ".cpx";
        public const string ExportedCpx = "ExportedCpx";
        public const string CpxFileName = "cpx";
        public const string LogsFileName = "Logs";
    }
}
