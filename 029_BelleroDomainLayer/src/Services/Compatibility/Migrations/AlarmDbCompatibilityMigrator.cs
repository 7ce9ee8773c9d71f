/*
 * Binds the SQLite-backed DbReadWrite to the Alarm.db file inside the project cache directory and
 * exposes it as the alarm database migrator.
 */
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class AlarmDbCompatibilityMigrator : DbReadWrite, ICompatibilityAlarmDbMigrator
    {
        #region Constructor
        public AlarmDbCompatibilityMigrator(string currentProjectCachePath) : base(Path.Combine(currentProjectCachePath, "Alarm.db"))
        {
        }
        #endregion Constructor
    }
}
