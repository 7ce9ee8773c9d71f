using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.LanreLix.Interfaces
{
    /// <summary>
    /// Entry points for migration. A legacy project is loaded before MigrateProjectToBRASANO and
    /// SaveProject, and CloseProject releases it.
    /// </summary>
    public interface IBrasanoMigrate
    {
        void CloseProject();
        bool GenerateSimulationFiles(string runtimeFilesPath);
        ProjectType GetProjectVersion(string path);
        bool IsFileAndFolderHasValidPermissions(string filePath);
        bool IsValidPath(string path);
        bool LoadLegacyProject(string sourcePath);
        /// <summary>
        /// Both arguments are optional, so null means the loader falls back to its own defaults.
        /// </summary>
        bool LoadBRASANOProject(string sourcePath = null, IDomainLayer domainLayer = null);
        void MigrateProjectToBRASANO();
        void SaveProject(string destinationPath);
    }
}
