/*
 * Post-load migration that moves data-logging settings from the cached files AllDataLogging.dat
 * and logging.dat into the project's logging groups. It first copies one MaxRecord value onto
 * every group. Then, for each group record in logging.dat, it replaces the group's non-struct
 * ExportData property with a copy of its ExportData default. That copy's Enabled, WriteDataTo,
 * FolderName and FileName children are filled from the file record and from the group's own
 * top-level FolderName and FileName, which are then removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad
{
    internal class Compatibility_HMIIMG_131 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private readonly string _loggingDatFilePath;
        private readonly string _allDataLoggingDatFilePath;
        private ILoggingService _loggingService;
        /// <summary>
        /// The service is resolved on first access and cached, so both migration steps share one
        /// instance.
        /// </summary>
        protected ILoggingService LoggingService => _loggingService ?? (_loggingService = DomainServiceLocator.Default.Resolve<ILoggingService>());

        public Compatibility_HMIIMG_131(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            // With a null cache path both file paths stay null. File.Exists returns false for
            // null, so Migrate then returns at once.
            if (currentProjectCachePath != null)
            {
                _allDataLoggingDatFilePath = System.IO.Path.Combine(currentProjectCachePath, "AllDataLogging.dat");
                _loggingDatFilePath = System.IO.Path.Combine(currentProjectCachePath, "logging.dat");
            }
        }

        public void Migrate()
        {
            // Both steps run when at least one of the two files exists. Each step returns on its
            // own if its file reads back as null.
            if (!System.IO.File.Exists(_allDataLoggingDatFilePath) && !System.IO.File.Exists(_loggingDatFilePath))
            {
                return;
            }

            AllDataLoggingPropertyMigration();
            LoggingPropertyMigration();
        }

        private void AllDataLoggingPropertyMigration()
        {
            var loggingData = ScreenMigrator.Read(_allDataLoggingDatFilePath);
            if (loggingData == null)
            {
                return;
            }

            var properties = loggingData.FirstOrDefault(x => x.Key == "Properties").Value as IList<object>;
            if (properties == null)
            {
                return;
            }
            foreach (var property in properties)
            {
                // Only the first entry named "MaxRecord" that has a "Value" key is used, and the
                // break ends the scan once it has been applied.
                if (property is IDictionary<string, object> propDictionary && propDictionary.TryGetValue("Name", out string name) && name == "MaxRecord" && propDictionary.TryGetValue("Value", out var value))
                {
                    // A stored "250" becomes 250 under the current culture, and a null value falls
                    // back to 100. The same number is written to every project logging group.
                    var convertedVlaue = (value != null) ? Convert.ToInt32(value, CultureInfo.CurrentCulture) : 100;
                    var loggingGroups = LoggingService.GetLoggingGroups();
                    foreach (var loggingGroup in loggingGroups)
                    {
                        loggingGroup.Properties["MaxRecord"] = convertedVlaue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one item per enum member, pairing its numeric value with its name, for use as the
        /// choice list of an EnumValue. The cast unboxes to int, so the enum must have int as its
        /// underlying type.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetEnumValueItem(Type enumType)
        {
	        var values = Enum.GetValues(enumType);
	        List<IEnumValueItem> result = new List<IEnumValueItem>(values.Length);
	        foreach (var value in values)
	        {
		        result.Add(new EnumValueItem((int)value, value.ToString()));
	        }

	        return result;
        }

        private void LoggingPropertyMigration()
        {
            ILoggingGroup loggingGroupWithExportDataStruct = null;
            var loggingGroupsFromFile = ScreenMigrator.ReadList(_loggingDatFilePath);
            if (loggingGroupsFromFile == null)
            {
                return;
            }
            var loggingGroupsFromProject = LoggingService.GetLoggingGroups().ToArray();
            foreach (IDictionary<string, object> loggingGroupFromFile in loggingGroupsFromFile)
            {
	            int loggingGroupId;
	            // File groups are matched to project groups by "GroupId" first, and by "Name" only
	            // when no id is stored.
	            if (loggingGroupFromFile.TryGetValue("GroupId", out loggingGroupId))
	            {
		            loggingGroupWithExportDataStruct = loggingGroupsFromProject.FirstOrDefault(x => x.Id == loggingGroupId);
	            }
	            else
	            {
		            string loggingGroupName;
		            if (loggingGroupFromFile.TryGetValue("Name", out loggingGroupName))
		            {
			            loggingGroupWithExportDataStruct = loggingGroupsFromProject.FirstOrDefault(x => x.Name == loggingGroupName);
                    }
	            }

	            if (loggingGroupWithExportDataStruct != null)
                {
                    // A file group without a "Properties" list is skipped, and the loop goes on
                    // with the next group.
                    var loggingGroupProperties = (loggingGroupFromFile.FirstOrDefault(x => x.Key == "Properties").Value as IList<object>);

                    if (loggingGroupProperties is null)
                    {
                        continue;
                    }

                    var propertyExportData =
                        loggingGroupWithExportDataStruct.Properties.Defaults.FirstOrDefault(x => x.Name == "ExportData");
                    // If the matched group has no ExportData default, the whole method ends, so
                    // later file groups are not processed.
                    if (propertyExportData is null)
                    {
	                    return;
                    }
                    
                    var loggingGroupExportDataPropertyAlreadyUpdate =
                        loggingGroupWithExportDataStruct.Properties.FirstOrDefault(x => x.Name == "ExportData");
                    // An ExportData property whose type is already STRUCT, in any letter case, is
                    // treated as already migrated. Returning here stops the change from being
                    // applied twice, and it also skips the remaining file groups.
                    if (loggingGroupExportDataPropertyAlreadyUpdate?.Type.ToUpperInvariant() == "STRUCT")
                    {
	                    return;
                    }

                    // The old property is removed before the cloned default is added, so
                    // afterwards the group holds the struct version of ExportData.
                    loggingGroupWithExportDataStruct.Properties.Remove(loggingGroupExportDataPropertyAlreadyUpdate);
                    loggingGroupWithExportDataStruct.Properties.Add(propertyExportData.Clone());

                    // Both helpers write into children of the ExportData struct that was just
                    // added, so they must run after it. The second helper also removes the
                    // top-level FolderName and FileName.
                    MigrateLoggingGroupExportDataAndWriteDataTo(loggingGroupWithExportDataStruct, loggingGroupProperties);
                    MigrateLoggingGroupFolderNameAndFileName(loggingGroupWithExportDataStruct, loggingGroupProperties);
                }
            }
        }

        private void MigrateLoggingGroupExportDataAndWriteDataTo(IPropertyObject loggingGroup, IList<object> loggingGroupProperties)
        {
            var loggingGroupExportDataProperty =
                        loggingGroup.Properties.GetProperty("ExportData", "Enabled");
            var exportDataPropertyFromLoggingGroupFile = loggingGroupProperties?.FirstOrDefault(x =>
            {
                return x is IDictionary<string, object> aDictionary
                    && aDictionary.ContainsKey("Name")
                    && aDictionary["Name"].ToString() == "ExportData";
            }) as IDictionary<string, object>;
            
            if (loggingGroupExportDataProperty != null
                && exportDataPropertyFromLoggingGroupFile != null
                && exportDataPropertyFromLoggingGroupFile.TryGetValue("Value", out var exportDataValue))
            {
                // Enabled is set only when the file value parses as a bool. "True" or "false"
                // work, while "1" leaves the value from the cloned default.
                if (bool.TryParse(exportDataValue?.ToString(), out var exportDataValueBolValue))
                {
                    loggingGroupExportDataProperty.Value = new BoolValue(exportDataValueBolValue);
                }
            }

            var loggingGroupWriteDataToProperty = loggingGroup.Properties.GetProperty("ExportData", "WriteDataTo");
            var writeDataToPropertyFromLoggingGroupFile = loggingGroupProperties?.FirstOrDefault(x =>
            {
                return x is IDictionary<string, object> aDictionary
                       && aDictionary.ContainsKey("Name")
                       && aDictionary["Name"].ToString() == "WriteDataTo";
            }) as IDictionary<string, object>;

            if (loggingGroupWriteDataToProperty != null
                && writeDataToPropertyFromLoggingGroupFile != null
                && writeDataToPropertyFromLoggingGroupFile.TryGetValue("Value", out var writeDataToValue))
            {
                // The stored number becomes an EnumValue whose choices come from the Storages
                // enum. For example, a stored 2 selects the Storages member whose value is 2.
                loggingGroupWriteDataToProperty.Value = new EnumValue(
                    Convert.ToInt32(writeDataToValue, CultureInfo.CurrentCulture), this.GetEnumValueItem(typeof(Bellero.DomainLayer.Interface.Storages)));
            }
        }

        private void MigrateLoggingGroupFolderNameAndFileName(IPropertyObject loggingGroup, IList<object> loggingGroupProperties)
        {
            // FolderName and FileName are copied from the group's own top-level properties, not
            // from the file. Each is copied only when the top-level value is non-null.
            var propertyExportData = loggingGroup.Properties.GetProperty("ExportData", "FolderName");
            var propertyFolderName = loggingGroup.Properties.GetProperty("FolderName");
            if (propertyExportData != null && propertyFolderName?.Value != null)
            {
                propertyExportData.Value = propertyFolderName.Value;
            }
            
            var propertyExportDataFileName = loggingGroup.Properties.GetProperty("ExportData", "FileName");
            var propertyFileName = loggingGroup.Properties.GetProperty("FileName");
            if (propertyExportDataFileName != null && propertyFileName?.Value != null)
            {
                propertyExportDataFileName.Value = propertyFileName.Value;
            }

            // The top-level properties are removed even when their value was null or no ExportData
            // child received it.
            if (propertyFolderName != null)
            {
                loggingGroup.Properties.Remove(propertyFolderName);
            }

            if (propertyFileName != null)
            {
                loggingGroup.Properties.Remove(propertyFileName);
            }
        }
    }
}
