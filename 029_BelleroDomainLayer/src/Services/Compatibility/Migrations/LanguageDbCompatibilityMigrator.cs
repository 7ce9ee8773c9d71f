/*
 * Binds the SQLite-backed DbReadWrite to Language.db inside the project cache directory and
 * exposes it as the language database migrator.
 */
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class LanguageDbCompatibilityMigrator : DbReadWrite, ICompatibilityLanguageDbMigrator
    {
        #region Constructor
        public LanguageDbCompatibilityMigrator(string currentProjectCachePath) : base(Path.Combine(currentProjectCachePath, "Language.db"))
        {
        }
        #endregion Constructor
    }
}
