namespace Bellero.DomainLayer.Interface.Services
{
    using System;

    /// <summary>
    /// Interface for Application enviroment service.
    /// </summary>
    public interface IApplicationEnvService : IProjectLocationService
    {
        /// <summary>
        /// Gets the application bellero data path.
        /// </summary>
        /// <value>Application bellero data path.</value>
        string ApplicationBelleroDataPath { get; }

        /// <summary>
        /// Gets or sets the application resource path.
        /// </summary>
        /// <value>The application resource path.</value>
        string ApplicationResourcePath { get; set; }

        /// <summary>
        /// Gets or sets the application running path.
        /// </summary>
        /// <value>The application running path.</value>
        string ApplicationRunningPath { get; set; }

        /// <summary>
        /// Brand that decides branding-dependent paths and resources.
        /// </summary>
        Brand Brand { get; }

        /// <summary>
        /// Gets the common script root path.
        /// </summary>
        /// <value>The commonscript root path.</value>
        string CommonScriptsRootPath { get; }

        /// <summary>
        /// Gets the graphic objects root path.
        /// </summary>
        /// <value>The graphicobjects root path.</value>
        string GraphicObjectsRootPath { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is build.
        /// </summary>
        /// <value><c>true</c> if this instance is build; otherwise, <c>false</c>.</value>
        bool IsBuild { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is download.
        /// </summary>
        /// <value><c>true</c> if this instance is download; otherwise, <c>false</c>.</value>
        bool IsDownload { get; set; }

        /// <summary>
        /// for a variable validation in transaction scope first time validation should be proceed.
        /// </summary>
        bool IsFirstValidation { get; set; }

        /// <summary>
        /// Gets the language script root path.
        /// </summary>
        /// <value>The language script root path.</value>
        string LanguageScriptRootPath { get; }

        /// <summary>
        /// Gets the project data file.
        /// </summary>
        string ProjectDataFile { get; }

        /// <summary>
        /// Gets or sets the state of the project.
        /// </summary>
        /// <value>The state of the project.</value>
        ProjectStates ProjectState { get; set; }

        /// <summary>
        /// Gets or sets the runtime root path.
        /// </summary>
        /// <value>The runtime root path.</value>
        string RuntimeRootPath { get; set; }

        /// <summary>
        /// Gets the theme root path.
        /// </summary>
        /// <value>The theme root path.</value>
        string ThemeRootPath { get; }

        /// <summary>
        /// Get image path based on current application state.
        /// </summary>
        /// <param name="projectGuid">project guid</param>
        /// <returns>image path</returns>
        string GetCopiedImageTempLocation(string projectGuid);

        /// <summary>
        /// Gets the project GUID.
        /// </summary>
        /// <returns>Guid</returns>
        Guid GetProjectGuid();

        /// <summary>
        /// Get current project state.
        /// </summary>
        /// <param name="projectGuid">project unqiue id</param>
        /// <returns>path</returns>
        string GetTempLocation(string projectGuid);

        /// <summary>
        /// Updates the project GUID.
        /// </summary>
        /// <param name="projectGuid">The project GUID.</param>
        void UpdateProjectGuid(Guid projectGuid);

        /// <summary>
        /// Gets the font setting object by Application language for IText2.customerxml.
        /// </summary>
        /// <param name="language">language</param>
        /// <returns>current font setting object.</returns>
        int? GetFontTypeByApplicationLanguage(string language);

        /// <summary>
        /// Gets the project extension.
        /// </summary>
        /// <returns>extension</returns>
        string GetProjectExtension();

        /// <summary>
        /// Gets the RuntimeRootPath depending on passed PlatformType.
        /// </summary>
        /// <param name="platform">PlatformType denotes the OS.</param>
        /// <returns>RuntimeRootPath.</returns>
        string GetRuntimeRootPath(PlatformTypes platform = PlatformTypes.Windows);

        /// <summary>
        /// Resets the application path.
        /// </summary>
        void ResetAppPath();

        /// <summary>
        /// Updates the current project from the given path.
        /// </summary>
        /// <param name="path">project path</param>
        void UpdateCurrentProject(string path);
    }
}
