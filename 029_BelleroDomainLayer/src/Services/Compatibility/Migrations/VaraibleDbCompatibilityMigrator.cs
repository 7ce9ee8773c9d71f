/*
 * Binds the SQLite-backed DbReadWrite to Variables.db inside the project cache directory and
 * exposes it as the variable database migrator.
 */
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class VaraibleDbCompatibilityMigrator : DbReadWrite, ICompatibilityVariableDbMigrator
    {
        #region Constructor
        public VaraibleDbCompatibilityMigrator(string currentProjectCachePath) : base(Path.Combine(currentProjectCachePath, "Variables.db"))
        {
        }
        #endregion Constructor
    }
}
