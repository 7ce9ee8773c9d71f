namespace Bellero.DomainLayer.Constants
{
    /// <summary>
    /// This class contains the default locations to project, build and runtime folder in HMI.
    /// </summary>
    public static class LocationDefaults
    {
        /// <summary>
        /// File extensions include the leading dot, so append them directly to a base name.
        /// </summary>
        public const string BlueExtension = ".blu";

        public const string BuildFiles = "BuildFiles";

        public const string CommonScripts = "CommonScripts";

        public const string DataFolderPath = "data";

        public const string GraphicObjects = "GraphicObjects";
        public const string Imagine = "Imagine";
        public const string Language = "Language";
        /// <summary>
        /// This is the project data file name.
        /// </summary>
        public const string ProjectDataFileName = "Project.dat";
        public const string ProjectFiles = "ProjectFiles";
        public const string ProjectLimitDataFileName = "ApplicationLimitSettings.dat";

        public const string RuntimePath = "RuntimePath";

        /// <summary>
        /// A relative path with a Windows separator, resolved under the data folder.
        /// </summary>
        public const string SharedBT_Path = @"data\SharedBT";
        public const string Simulation = "Simulation";
        /// <summary>
        /// Same value as TargetConfigurationDirectoryNames.TargetType and ProjectKey.Target.
        /// </summary>
        public const string TargetType = "Target";
        public const string Theme = "Theme";
        public const string Transfer = "Transfer";
        public const string VijeoExtension = ".vxdz";
        public const string ZenzaiRuntimePath = "ZenzaiRuntimePath";
    }
}
