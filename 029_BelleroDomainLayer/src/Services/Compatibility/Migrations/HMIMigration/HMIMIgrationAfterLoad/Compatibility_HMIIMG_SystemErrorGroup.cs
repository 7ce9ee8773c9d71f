/*
 * Post-load migration that makes sure the project cache holds a SystemErrorGroup.dat file. When
 * the file is absent, it creates one describing a disabled system error group.
 */
using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad
{
    internal class Compatibility_HMIIMG_SystemErrorGroup : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private string _systemErrorGroupFilePath;

        public Compatibility_HMIIMG_SystemErrorGroup(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            _systemErrorGroupFilePath = Path.Combine(currentProjectCachePath, "SystemErrorGroup.dat");
        }

        public void Migrate()
        {
            LoadSystemErrorGroup();
        }

        private void LoadSystemErrorGroup()
        {
            // An existing file is left untouched, so running the migration again changes nothing.
            if (!File.Exists(_systemErrorGroupFilePath))
            {
                // The handle returned by File.Create is closed before ScreenMigrator.Write opens
                // the file itself.
                File.Create(_systemErrorGroupFilePath).Close();
                IDictionary<string, object> newScreenData = new Dictionary<string, object>()
                    {{"SystemError", "SystemErrorGroup"}, {"Enable", false}};
                ScreenMigrator.Write(_systemErrorGroupFilePath, newScreenData);
            }
        }
    }
}
