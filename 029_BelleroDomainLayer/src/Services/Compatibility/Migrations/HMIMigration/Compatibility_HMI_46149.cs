/*
 * Adds the default system error with ID 149 to the syserr_definition table of the alarm database.
 * A single INSERT is built from that entry's values in SystemError.Defaults.
 */
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using System.Linq;
    using Bellero.DomainLayer.Models.Alarm;
    using Bellero.DomainLayer.Services.Compatibility.Migrations;
    using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
    using Bellero.Infrastructure.Interfaces.Compatibility;

    /// <summary>
    /// We only want to insert the SystemError ID 149 in DB in compatibility migration.
    /// Other default entries if not present in Database will not be added.
    /// </summary>
    internal class Compatibility_HMI_46149 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        public Compatibility_HMI_46149(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            // When the defaults hold no entry 149, nothing is written.
            var systemError = SystemError.Defaults.FirstOrDefault(x => x.Id == 149);
            if (systemError != null)
            {
                // INSERT OR IGNORE skips the row instead of failing when it clashes with a
                // uniqueness constraint of the table, so an existing definition is kept as it is.
                string query = @"INSERT OR IGNORE INTO syserr_definition(msg_id, error_code, type_id, level_id, detail_msg, simple_msg, solution) " +
                               @"VALUES(" + systemError.Id + @",'" + EscapeSqlLiteral(systemError.ErrorCode) + @"'," + (int)systemError.SystemErrorType + @"," + (int)systemError.Level + @",'" + EscapeSqlLiteral(systemError.DetailMessage) + @"','" + EscapeSqlLiteral(systemError.SimpleMessage) + @"','" + EscapeSqlLiteral(systemError.Solution) + @"')";
                this.AlarmDbMigrator.ExecuteNonQuery(query);
            }
        }

        /// <summary>
        /// Doubles single quotes, so A'B becomes A''B inside a quoted literal; a null value returns
        /// null, which the concatenation above turns into the empty literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
    }
}
