using BRASANO.MiviTia.Interfaces;

namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Represents the Interface of the Compatibility PanelMigrator
    /// </summary>
    public interface ICompatibilityPanelMigrator : ICompatibilityFileMigrator
    {
        /// <summary>
        /// Gets the current project path
        /// </summary>
        string CurrentProjectPath { get; }
    }
}
