using BRASANO.MiviTia.Interfaces;

namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Represents the Interface of the Compatibility ContentsMigrator
    /// </summary>
    public interface ICompatibilityContentMigrator : ICompatibilityFileMigrator
    {
        /// <summary>
        /// Gets the current project path
        /// </summary>
        string CurrentProjectPath { get; }
    }
}
