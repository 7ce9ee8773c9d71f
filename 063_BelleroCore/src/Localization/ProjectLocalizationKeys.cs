namespace Bellero.Core.Localization
{
    /// <summary>Keys of texts of the project's localization (Bellero.Project.Localization) that the modules show.</summary>
    public static class ProjectLocalizationKeys
    {
        /// <summary>An imported file was written by a newer version.</summary>
        public const string FileVersionNotCompatibleMessage = "MSG_ERROR_FILEVERSION_NOT_COMPATIBLE";
    }
}
