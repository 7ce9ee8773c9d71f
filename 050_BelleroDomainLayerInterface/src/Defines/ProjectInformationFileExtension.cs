namespace Bellero.DomainLayer.Interface.Defines
{
    /// <summary>
    /// Defines the file names and extensions for the Project Information file
    /// </summary>
    public static class ProjectInformationFileExtension
    {
        /// <summary>
        /// The constant name keeps its spelling as declared. Renaming it would break callers.
        /// </summary>
        public const string ProjectInfomationFileName = "PIXFileInfo";
        public const string ProjectInformationExtension = ".pix";
    }
}
