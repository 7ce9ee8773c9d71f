/*
 * Binds the SQLite-backed DbReadWrite to DriverConfig.db inside the project cache directory and
 * exposes it as the driver database migrator.
 */
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class DriverDbCompatibilityMigrator : DbReadWrite, ICompatibilityDriverDbMigrator
    {
        #region Constructor
        public DriverDbCompatibilityMigrator(string currentProjectCachePath) : base(Path.Combine(currentProjectCachePath, "DriverConfig.db"))
        {
        }
        #endregion Constructor
    }
}
