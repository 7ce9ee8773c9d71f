/*
 * Runs a complete variable import, either from a file or from rows in memory. A model builder
 * parses the rows, and isReplace chooses a ReplaceExisting or an AddToExisting strategy, which is
 * checked against the folder and variable limits and then run. Items the strategy skipped are
 * reported in three groups. After that, logging groups, alarm data and value bindings are imported
 * from the cached rows, with progress reported at 5, 60, 70, 80 and 90. Import returns false only
 * when parsing gives no model or mapping, or a limit check fails.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Services.Variable.ImportExport.States;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    public class VariableImport : IVariableImport
    {
        private readonly IDataProviderFactory _dataProviderFactory;

        public VariableImport(IDataProviderFactory dataProviderFactory)
        {
           _dataProviderFactory = dataProviderFactory;
        }

        public bool Import(string path, string separator, bool isReplace)
        {
            var reader = _dataProviderFactory.GetDataProvider(path, separator);
            return ImportInternal(isReplace, reader);
        }

        /// <summary>
        /// Row-list imports pass validate as false, so neither the folder limit nor the variable
        /// limit is checked.
        /// </summary>
        public bool Import(IList<string> importRows, string separator, bool isReplace)
        {
            var reader = _dataProviderFactory.GetDataProvider(importRows, separator);
            return ImportInternal(isReplace, reader, false, false);
        }

        private bool ImportInternal(bool isReplace, IDataProvider reader, bool needsRefresh = true, bool validate = true)
        {
            var builder = _dataProviderFactory.GetModelBuilder(reader);
            IImportType impType = null;
            var data = builder.GetImportDataRows();
            // A missing model or column mapping stops the import before any progress is reported
            // or anything is created.
            if (data == null || reader.VariableMapping == null)
            {
                return false;
            }

            _dataProviderFactory.VariableService.UpdateImportProgress(5, "TXT_VARIABLE_IMPORT_BUILD_MODEL");
            if (isReplace)
            {
                impType = new Variable.ImportExport.States.ReplaceExisting(_dataProviderFactory.VariableService, _dataProviderFactory.VariableTypeService, data);
            }
            else
            {
                impType = new AddToExisting(_dataProviderFactory.VariableService, _dataProviderFactory.VariableTypeService, data);
            }

            if (validate)
            {
                // Limits are checked only when a limit object exists. The folder limit comes
                // first, over the distinct non-blank folder names, then the strategy's own count.
                // Each failure records a limit message and stops before anything is written.
                if (_dataProviderFactory.VariableService?.VariableApplicationLimit != null)
                {
                    var folderNames = new HashSet<string>(data.Variables.Select(x => x.FolderName).Where(x => !string.IsNullOrWhiteSpace(x)));
                    if (!_dataProviderFactory.VariableService.VariableApplicationLimit.CanAddFolder(folderNames))
                    {
                        _dataProviderFactory.VariableService.VariableApplicationLimit.CreateVariableFolderMaxLimitInfo();
                        return false;
                    }

                    if (!impType.CanImport())
                    {
                        _dataProviderFactory.VariableService.VariableApplicationLimit.CreateVariableImportMaxLimitInfo();
                        return false;
                    }
                }
            }

            var ignoredVariable = impType.TryImport();

            // Skipped items do not stop the import; they are only reported.
            if (ignoredVariable.Folders.Any())
            {
                _dataProviderFactory.VariableService.CreateImportVariableFailureInformation("INFO_FOLDERS_NOTIMPORTED", ignoredVariable.Folders);
            }

            if (ignoredVariable.Variables.Any())
            {
                _dataProviderFactory.VariableService.CreateImportVariableFailureInformation("INFO_VARIABLES_NOTIMPORTED", ignoredVariable.Variables);
            }

            if (ignoredVariable.VariableTypes.Any())
            {
                _dataProviderFactory.VariableService.CreateImportVariableFailureInformation("INFO_VARIABLES_TYPE_NOTIMPORTED", ignoredVariable.VariableTypes);
            }

            _dataProviderFactory.VariableService.UpdateImportProgress(60, "TXT_VARIABLE_IMPORT_UPDATE_DATAlOGING");
            // Logging import runs in both modes. ImportCompleted is called only when at least one
            // row had a logging value.
            if (UpdateDataLoging(isReplace, reader, _dataProviderFactory.LoggingService))
            {
                _dataProviderFactory.LoggingService.ImportCompleted();
            }

            // The alarm and binding steps are skipped when the model has no variables. Alarm
            // import works on the raw cached rows and the column mapping, not on the model.
            if (data.Variables.Count > 0)
            {
                _dataProviderFactory.VariableService.UpdateImportProgress(70, "TXT_VARIABLE_IMPORT_UPDATE_ALARM");
                if (_dataProviderFactory.AlarmService.ImportVariableAlarmData(reader.GetCacheRows(), isReplace, _dataProviderFactory.VariableService, reader.VariableMapping))
                {
                    _dataProviderFactory.AlarmService.ImportCompleted();
                }

                _dataProviderFactory.VariableService.UpdateImportProgress(80, "TXT_VARIABLE_IMPORT_UPDATE_BINDING");
                UpdateBinding(data.Variables, reader);
            }

            _dataProviderFactory.VariableService.UpdateImportProgress(90, "TXT_VARIABLE_IMPORT_UPDATE_UI");
            return true;
        }

        /// <summary>
        /// Needs all three bind columns mapped. For each variable, the target starts as the row's
        /// Name cell. If the model has a Binding, the target becomes the FullName of the imported
        /// variable with that FullName, or null if none matches. The binding is stored as the Value
        /// property of the live variable found by FullName, so this must run after TryImport has
        /// created the variables.
        /// </summary>
        private void UpdateBinding(List<ImportVariable> importData, IDataProvider reader)
        {
            if (!reader.VariableMapping.ContainsKey(RowTypeDefaults.BindType))
            {
                return;
            }

            if (!reader.VariableMapping.ContainsKey(RowTypeDefaults.BindObject))
            {
                return;
            }

            if (!reader.VariableMapping.ContainsKey(RowTypeDefaults.BindField))
            {
                return;
            }

            foreach (var importedRow in importData)
            {
                string bindingTarget = importedRow.ImportRow.RowValues[reader.VariableMapping[RowTypeDefaults.Name]];

                if (!string.IsNullOrEmpty(importedRow.Binding))
                {
                    bindingTarget = importData.FirstOrDefault(x => x.FullName == importedRow.Binding)?.FullName;
                }

                var binding = _dataProviderFactory.VariableService.CreateBinding(importedRow.ImportRow, reader.VariableMapping, bindingTarget);
                if (binding != null)
                {
                    var variable = _dataProviderFactory.VariableService.FindByName(importedRow.FullName);
                    if (variable != null)
                    {
                        variable.Properties["Value"] = binding;
                    }
                }
            }
        }

        /// <summary>
        /// Prefers LoggingGroupName over LoggingGroup, and VariableName over Name. Without a
        /// logging column or a name column it imports nothing and returns false. The folder column
        /// is optional.
        /// </summary>
        private bool UpdateDataLoging(bool isReplace, IDataProvider reader, ILoggingService loggingService)
        {
            int loggingGroupIndex = -1;
            if (!reader.VariableMapping.TryGetValue(RowTypeDefaults.LoggingGroupName, out loggingGroupIndex)
                && !reader.VariableMapping.TryGetValue(RowTypeDefaults.LoggingGroup, out loggingGroupIndex))
            {
                return false;
            }

            int variableNameIndex = -1;

            if (!reader.VariableMapping.TryGetValue(RowTypeDefaults.VariableName, out variableNameIndex)
                 && !reader.VariableMapping.TryGetValue(RowTypeDefaults.Name, out variableNameIndex))
            {
                return false;
            }

            int folderNameIndex = -1;
            if (!reader.VariableMapping.TryGetValue(RowTypeDefaults.FolderName, out folderNameIndex)
                && !reader.VariableMapping.TryGetValue(RowTypeDefaults.FolderName, out folderNameIndex))
            {
                folderNameIndex = -1;
            }

            var loggingValues = false;
            // Rows too short to reach the logging column, or with a blank cell there, are skipped.
            // A cell "Fast,Slow" gives two calls, one per group, and the parts are not trimmed.
            // The variable name is Folder.Var, or just Var when the folder cell is empty.
            foreach (var importRow in reader.GetCacheRows().Where(x => x.RowValues.Length > loggingGroupIndex && !string.IsNullOrWhiteSpace(x.RowValues[loggingGroupIndex])))
            {
                loggingValues = true;
                foreach (var loggingValue in importRow.RowValues[loggingGroupIndex].Split(','))
                {
                    var variableName = (folderNameIndex >= 0 && !string.IsNullOrEmpty(importRow.RowValues[folderNameIndex]) ?
                        importRow.RowValues[folderNameIndex] + "." + importRow.RowValues[variableNameIndex] : importRow.RowValues[variableNameIndex]);

                    loggingService.ImportVariableLoggingData(variableName, loggingValue, isReplace);
                }
            }

            return loggingValues;
        }
    }
}
