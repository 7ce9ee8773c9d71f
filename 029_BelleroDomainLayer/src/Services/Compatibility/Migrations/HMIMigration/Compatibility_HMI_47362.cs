/*
 * Runs one SQL update through AlarmDbMigrator that strips every '%s:' from detail_msg in the
 * syserr_definition rows with error codes COM00084, COM00085 and COM00086.
 */
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using System.Security.Permissions;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Compatibility Check for HMI_47362
    /// </summary>
    class Compatibility_HMI_47362 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
               
        public Compatibility_HMI_47362(string currentProjectCachePath) : base(currentProjectCachePath) { }

        /// <summary>
        /// Migrate the Compatibility Issue for HMI_47362
        /// </summary>
        public void Migrate()
        {
            // SQL REPLACE removes all occurrences; once they are stripped, a rerun changes no
            // text.
            var query = "UPDATE syserr_definition set detail_msg= replace(detail_msg,'%s:','') where error_code in ('COM00084','COM00085','COM00086')";
            this.AlarmDbMigrator.ExecuteNonQuery(query);
        }
    }
}
