/*
 * Points FileReadWrite at the Screens folder of the project cache; CurrentProjectPath returns that
 * Screens folder, since the base keeps the combined path.
 */
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class PanelCompatibilityMigrator : FileReadWrite, ICompatibilityPanelMigrator
    {
        public string CurrentProjectPath => CurrentProjectCachePath;
        public PanelCompatibilityMigrator(string currentProjectCachePath) : base(Path.Combine(currentProjectCachePath, "Screens"))
        {
        }
    }
}
