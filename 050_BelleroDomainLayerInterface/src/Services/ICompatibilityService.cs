namespace Bellero.DomainLayer.Interface.Services
{
    using System;

    /// <summary>
    /// Compatibility service interface.
    /// </summary>
    public interface ICompatibilityService
    {
        /// <summary>
        /// Gets or sets a value indicating whether do convert or not.
        /// </summary>
        bool? DoConvert { get; set; }

        /// <summary>
        /// Gets or sets the project version.
        /// </summary>
        Version ProjectVersion { get; set; }

        /// <summary>
        /// Back up the project file.
        /// </summary>
        /// <param name="sourcePath">source path.</param>
        /// <param name="destinationPath">destination path.</param>
        /// <returns>true if backup successful</returns>
        bool BackupProjectFile(string sourcePath, string destinationPath = "");

        /// <summary>
        /// Convert method.
        /// </summary>
        void Convert();

        /// <summary>
        /// Call after project load.
        /// </summary>
        void ConvertAfterload();
    }
}
