/*
 * Post-load migration for projects whose target series is "HMIST6" or "ST6000". It asks the
 * recipe, data logging and alarm services to refresh the stored values of their export and import
 * data-location properties. Migrate resolves the target service and caches the series name before
 * the three steps run, because each step checks the series through IsAuroraTarget and reads its
 * services from that cached field. On any other series every step does nothing.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using System.Linq;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad
{
    internal class Compatibility_HMIIMG_126 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private string _currentProjectCachePath;
        private string _targetSeriesName;
        public Compatibility_HMIIMG_126(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }
        private ITargetService _targetService;

        public void Migrate()
        {
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            _targetSeriesName = _targetService.Target.TargetDeviceInfo.SeriesName;
            RecipeDefaultValueForExportImportDataLocationMigration();
            DataLoggingDefaultValueForExportImportDataLocationMigration();
            AlarmDefaultValueForExportImportDataLocationMigration();
        }

        private void AlarmDefaultValueForExportImportDataLocationMigration()
        {
            // Two properties are looked up: the operation-log group's ExportData child named
            // "WirteDataTo", and the all-alarm object's ExportData child named "WriteDataTo". Each
            // one that is found is passed to UpdateDataStorageValue on its own, so a missing one
            // does not block the other.
            if (IsAuroraTarget() == true)
            {
                var alarms = _targetService.AlarmService.GetOrCreateAllAlarm();
                var operationLogGroup =
                    _targetService.AlarmService.OperationLogGroup?.Properties
                        .FirstOrDefault(x => x.Name == "ExportData")
                        ?.Children
                        .FirstOrDefault(x => x.Name == "WirteDataTo");

                var alarmProperty = alarms?.Properties.FirstOrDefault(x => x.Name == "ExportData")?.Children
                                .FirstOrDefault(x => x.Name == "WriteDataTo");
                if (operationLogGroup != null)
                {
                    _targetService.AlarmService.UpdateDataStorageValue(operationLogGroup);
                }

                if (alarmProperty != null)
                {
                    _targetService.AlarmService?.UpdateDataStorageValue(alarmProperty);
                }
            }
        }

        private void DataLoggingDefaultValueForExportImportDataLocationMigration()
        {
            if (IsAuroraTarget() == true)
            {
                // Every logging group is checked. Groups without an ExportData child named
                // WriteDataTo are skipped rather than ending the loop.
                var loggingGroups = _targetService.DataLoggingService.GetLoggingGroups();
                foreach (var loggingGroup in loggingGroups)
                {
                    var loggingProperty = loggingGroup?.Properties.FirstOrDefault(x => x.Name == "ExportData")
                        ?.Children.FirstOrDefault(x => x.Name == "WriteDataTo");
                    if (loggingProperty != null)
                    {
                        _targetService.DataLoggingService?.UpdateDataStorageValue(loggingProperty);
                    }
                }
            }
        }

        private bool IsAuroraTarget()
        {
            // The comparison is exact and case-sensitive, and a null series name returns false.
            if (_targetSeriesName == "HMIST6" || _targetSeriesName == "ST6000")
            {
                return true;
            }

            return false;
        }

        private void RecipeDefaultValueForExportImportDataLocationMigration()
        {
            if (IsAuroraTarget() == true)
            {
	            // Only the top-level property named "ExportImportDataLocation" is used. A null
	            // service, control or property list at any level ends this step without an error.
	            var recipeControl = _targetService.RecipeService?.RecipeControl?.Properties?.FirstOrDefault(x =>
		            x.Name == "ExportImportDataLocation");
	            if (recipeControl != null)
	            {
		            _targetService.RecipeService?.UpdateExportImportDataLocationValue(recipeControl);
	            }
            }
        }
    }
}
