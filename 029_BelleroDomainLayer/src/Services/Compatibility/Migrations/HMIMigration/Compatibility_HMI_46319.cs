/*
 * Renames one language entry in the language database's region_table, replacing the languagename
 * value Hungaraian_Gothic with Hungarian_Gothic, and does nothing when region_table does not
 * exist.
 */
using Bellero.Infrastructure.Interfaces.Compatibility;
using Codeplex.Data;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;


namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_46319 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        public Compatibility_HMI_46319(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }
       
        public void Migrate()
        {
            //Validate table exists
            object query = DbExecutor.ExecuteScalar<string>(LanguageDbMigrator.GetConnection(), @"SELECT name FROM sqlite_master WHERE type='table' AND name='region_table'");
            // sqlite_master lists the database's tables; no row for region_table gives a null
            // scalar and stops the migration before any update runs.
            if (query == null)
                return;

            object result = DbExecutor.ExecuteScalar<object>(LanguageDbMigrator.GetConnection(),
                @"Select count(*) from region_table where languagename= 'Hungaraian_Gothic'");
            if (result == null)
                return;

            // Rows with other language names are untouched, and when no row matches, the update
            // changes nothing.
            DbExecutor.ExecuteScalar<string>(LanguageDbMigrator.GetConnection(),
                @"update  region_table set languagename= 'Hungarian_Gothic'  where languagename='Hungaraian_Gothic'");

        }
    }
}
