/*
 * Exports the records of all logging groups to a delimited text file and imports such files back
 * into the logging service. Export writes a "sep=" line, five title rows, a header row and then
 * one row per record of each group. Import reads the lines and finds the ExportType and RowType
 * rows. It maps header names to property names, renaming old names when the file is not a logging
 * export, and lets the application limit approve the import. It then optionally clears the groups
 * named in the file and creates one record per row while publishing progress events. The static
 * _queryProvider is set by ImportLoggingRecordsFromExcel and read by the record helpers, so
 * imports must start there.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.DataLogging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Services.DataLogging
{
	public class LoggingImportExport
	{
		/// <summary>
		/// Assigned by ExportLoggingDetails on each call and read by AddLoggingRecordItems, so that
		/// helper only works after this assignment.
		/// </summary>
		private ILoggingService _loggingService;

		/// <summary>
		/// Resolved from the service locator on every access rather than cached.
		/// </summary>
		protected static IEventPublisher EventPublisher
		{
			get
			{
				return DomainServiceLocator.Default.Resolve<IEventPublisher>();
			}
		}

		/// <summary>
		/// Returns every line of the file, or null when reading throws for any reason, so callers
		/// test for null instead of catching.
		/// </summary>
		public static List<string> GetFile(string fullFilePath, string context = "")
		{
			try
			{
				return File.ReadAllLines(fullFilePath).ToList();
			}
			catch(Exception)
			{
				return null;
			}
		}
		
		/// <summary>
		/// The whole file is built in memory and written in one call. The method returns false if
		/// any step throws, and nothing is written when the failure comes before WriteAllText.
		/// </summary>
		public bool ExportLoggingDetails(string fileName, string delimiter, string projectName, string appVersion, ILoggingService loggingService)
		{
			_loggingService = loggingService;
			try
			{
				var loggingLines = new StringBuilder();

				// The "sep=" first line lets spreadsheet tools such as Excel detect the delimiter
				// when opening the file.
				loggingLines.AppendLine("sep="+delimiter);
				var count = _loggingService.QueryProvider.GetTotalLoggingRecordCount();

				//Add Project Name & Version Information
				AddTitleInfo(ref loggingLines, delimiter, count, projectName, appVersion);
				
				//Add Column Headers
				AddColumnHeaderInfo(delimiter, loggingLines);
				// Ends the header row, because AddColumnHeaderInfo only appends fields, each
				// followed by the delimiter.
				loggingLines.AppendLine();

				AddLoggingRecordItems(ref loggingLines, delimiter);
				File.WriteAllText(fileName, loggingLines.ToString());

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The column order here must match the field order written by AddLoggingRecordItems:
		/// RowType, group name, variable name.
		/// </summary>
		private void AddColumnHeaderInfo(string delimiter, StringBuilder sb)
		{
			var importDict = new LoggingImportData();

			sb.Append("RowType" + delimiter);
			sb.Append("LoggingGroupName" + delimiter);
			sb.Append("VariableName" + delimiter);
		}

		private void AddLoggingRecordItems(ref StringBuilder loggingLines, string delimiter)
		{
			foreach (var lGroup in _loggingService.GetLoggingGroups())
			{
				foreach (var lRecord in lGroup.LoggingRecords)
				{
					// The RowType value is concatenated in its string form, and every field gets a
					// trailing delimiter, as in the header.
					loggingLines.Append(RowType.LoggingRecord + delimiter);
					loggingLines.Append(lGroup.Name + delimiter);
					loggingLines.Append(lRecord.VariableName + delimiter);
					loggingLines.AppendLine();
				}
			}
		}

		/// <summary>
		/// Each title row is a label, the delimiter and a value. The date uses the invariant
		/// culture so the text does not depend on machine locale. On import, only the row starting
		/// with "ExportType" is read back.
		/// </summary>
		private void AddTitleInfo(ref StringBuilder sb, string delimiter, int count, string projectName, string appVersion)
		{
			sb.AppendLine("Project Name:" + delimiter + projectName);
			sb.AppendLine("ExportType:" + delimiter + "LoggingExport");
			sb.AppendLine("Product Version:" + delimiter + appVersion);
			sb.AppendLine("Export Date/Time" + delimiter + DateTime.Now.ToString(CultureInfo.InvariantCulture));
			sb.AppendLine("Export Logging Record  Number:" + delimiter + count);
		}

		/// <summary>
		/// Serves both as the target of the old-name mapping and as the marker that identifies the
		/// group column during import.
		/// </summary>
		private static string loggingGroupName = "LoggingGroupName";

		/// <summary>
		/// Maps old exported column name to new column name
		/// </summary>
		private static Dictionary<string, string> variableMapping = new Dictionary<string, string>();

		/// <summary>
		/// The import header is the first line that starts with this text, compared
		/// case-insensitively.
		/// </summary>
		private readonly string _rowTypeColumn = "RowType";
		

		/// <summary>
		/// Static and reassigned on every import, so it is shared by all instances.
		/// </summary>
		private static LoggingQueryProvider _queryProvider;

		// Import section

		internal object ImportLoggingRecordsFromExcel(string fileName, string separator, bool isReplace, object projectPath, ILoggingService loggingService, LoggingQueryProvider queryProvider, out HashSet<string> ignoredGroups)
		{
			// Collects the names of groups from the file that do not exist in the service, and is
			// handed back through the out parameter.
			ignoredGroups = new HashSet<string>();

			// regenerate the variable mapping if this is the first method call
			if (variableMapping.Count == 0)
			{
				// reload mappings...
				variableMapping.Add("Name", "VariableName");
				// Filled only once per process because of the Count check: old column "Name"
				// becomes "VariableName" and "LoggingGroup" becomes the group column.
				variableMapping.Add("LoggingGroup", loggingGroupName);
			}

			_queryProvider = queryProvider;

			var importRows = GetFile(fileName);
			bool isLoggingExport = true;
			// Only the first character of the separator is used, so ";;" gives ';', and null or
			// empty gives a tab.
			char delimiter = string.IsNullOrEmpty(separator) ? '\t' : separator[0];

			//Import only if there is sufficient data

			var importDict = new Dictionary<int, string>();
			int colIdx = 0;

			ILoggingRecord loggingRecord = null;
			

			// An unreadable file or fewer than five lines returns null, which is distinct from the
			// false returned when the limit refuses.
			if (importRows == null || importRows.Count < 5)
			{
				return null;
			}

			// Search for export type
			var exportType = importRows.FirstOrDefault(x => x.StartsWith("ExportType", StringComparison.OrdinalIgnoreCase))?.Split(delimiter);

			// Without an ExportType row the file is treated as the older format and its headers go
			// through variableMapping. If the row has no second field, isLoggingExport stays true.
			if (exportType == null) // not found
			{
				isLoggingExport = false;
			}
			else if (exportType.Length > 1)
			{
				// This is a substring test, so any second field containing "LoggingExport" counts.
				isLoggingExport = exportType[1].Contains("LoggingExport") ? true : false;
			}

			// search for important row via StartsWithRule
			var importHeader = importRows.FirstOrDefault(x => x.StartsWith(_rowTypeColumn, StringComparison.OrdinalIgnoreCase));
			var importHeaderIndex = importRows.IndexOf(importHeader);

			if (importHeader == null)
			{
				return null;
			}
			// At least one data row must follow the header.
			if (importRows.Count <= importHeaderIndex + 1)
				return null;

			// fix for old .csv file which used commas instead of tabs
			var splitrow = importHeader.Split(delimiter);
			// For example, the header "RowType,LoggingGroupName,VariableName" split on a tab
			// yields one element containing commas. The delimiter then becomes a comma for the
			// header and every data row.
			if (splitrow.FirstOrDefault().Contains(','))
			{
				delimiter = ',';
				splitrow = importHeader.Split(delimiter);
			}

			// Based on the header row structure, we can divide the import file into pieces
			var headerparts = splitrow;

			// colIdx advances only for non-empty headers, so the keys count non-empty columns. In
			// "RowType\t\tVariableName", VariableName gets key 1 while its split position is 2.
			foreach (var rowheader in headerparts)
			{
				if (String.IsNullOrEmpty(rowheader))
				{
					continue; // column header was empty, we will skip
				}

				// if this is not the logging export file
				// use the mapping dictionary to convert from old->new column name structure
				if (!isLoggingExport)
				{
					// check for a mapping for this column. If so, replace or leave unchanged depending on result
					var mapping = variableMapping.FirstOrDefault(x => x.Key == rowheader).Value;
					// For example, old header "LoggingGroup" becomes "LoggingGroupName", and
					// unmapped names are kept unchanged.
					if (mapping != null)
						importDict.Add(colIdx++, mapping);
					else
						importDict.Add(colIdx++, rowheader);
				}
				else
				{
					// we are using a logging export file, no mapping required
					importDict.Add(colIdx++, rowheader);
				}
			}

			// On refusal the limit builds its import info, and false is returned before anything
			// is cleared or created.
			if (!loggingService.DataLoggingApplicationLimit.CanImport(importRows, importDict, importHeaderIndex, delimiter, isReplace))
			{
				loggingService.DataLoggingApplicationLimit.CreateLoggingGroupImportInfo();
				return false;
			}
			// Part II - read each row and write to db using fluent create methods
			object result = ImportDataLoggingRecords(loggingService, importRows, importDict, loggingRecord, importHeaderIndex, isReplace, delimiter, ignoredGroups, !isLoggingExport);
			
			// The result is the last record created, so a file whose rows all name unknown groups
			// also returns false.
			if(result == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A missing group is created and then named. With isReplace, an existing record for the
		/// same variable is removed first, so the group keeps a single record for it.
		/// </summary>
		internal void ImportVariableLoggingData(string variableName, string loggingGroup, bool isReplace, ILoggingService loggingService, LoggingQueryProvider queryProvider)
		{

			var loggingGroupObj = loggingService.FindLoggingGroupByName(loggingGroup);

			if (loggingGroupObj == null)
			{
				loggingGroupObj = loggingService.CreateLoggingGroup();
				loggingGroupObj.Name = loggingGroup;
			}

			if (isReplace)
			{
				var hData = loggingService.FindLoggingRecordByVariableName(loggingGroupObj, variableName);
				if (hData != null)
				{
					loggingService.RemoveLoggingRecord(hData, false);
				}
			}
			var lLog = loggingService.CreateLoggingRecord(loggingGroupObj);
			if (lLog != null)
			{
				// The suffix is trimmed only for the variable lookup and the binding. The replace
				// search above used the untrimmed name.
				variableName = variableName.TrimValueSuffix();
				IVariable lVariable = _variableService.FindByName(variableName);
				var bindingStructure = new Dictionary<string, object>();
				if(lVariable != null)
				{
					bindingStructure = CreateBindingStructure(variableName, lVariable.Id);
				}
				else
				{
					// Unknown variables still get a binding, with id -1.
					bindingStructure = CreateBindingStructure(variableName, -1);
				}
				// If the binding service was not resolved, null is stored as the VariableName
				// property.
				var b = _bindingService?.CreateAndSync("Variable", bindingStructure);
				lLog.Properties["VariableName"] = b;
				lLog.Synchronize();
				loggingService.AddLoggingRecord(lLog, false);
			}
		}

		/// <summary>
		/// Resolved once per instance and used by ImportVariableLoggingData, while the static
		/// import path resolves its own copies.
		/// </summary>
		private IBindingService _bindingService = DomainServiceLocator.Default.Resolve<IBindingService>();
		private IVariableService _variableService = DomainServiceLocator.Default.Resolve<IVariableService>();

		/// <summary>
		/// The outer key "Source" holds a one-way variable binding. Its own "Source" is an
		/// identifier description whose Expression is the variable id and whose Property is
		/// "Value".
		/// </summary>
		private static Dictionary<string, object> CreateBindingStructure(string variableName, int id)
		{
			var dic = new Dictionary<string, object>();

			Dictionary<string, object> SBA = new Dictionary<string, object>();
			SBA.Add("Type", "IdentifierName");
			SBA.Add("VariableName", variableName);
			SBA.Add("Expression", id);
			SBA.Add("ObjectType", "Variable");
			SBA.Add("Property", "Value");
			var bindingSource = new Dictionary<string, object>
				{
					{ "Type", "Binding" },
					{ "BindingType", "Variable" },
					{ "Source", SBA },
					{ "Mode", BindingMode.OneWay }
				};
			bindingSource.Add("VariableName", variableName);
			dic.Add("Source", bindingSource);
			return dic;
		}

		/// <summary>
		/// On reaching the group column, a record is created in that group and registered with the
		/// static query provider, or the group name is added to ignoredGroups. Columns set
		/// same-named properties on the current record by reflection. Columns handled before the
		/// group column find no record, since ImportRecords passes null.
		/// </summary>
		private static ILoggingRecord CreateLoggingRecordWithProperties(ILoggingService loggingService, Dictionary<int, string> importDict, ILoggingRecord loggingRecord, string[] splitRow, int current, int total, HashSet<string> ignoredGroups, bool varImport = false)
		{
			foreach (var d in importDict)
			{
				if (d.Value == loggingGroupName && d.Key < splitRow.Length)
				{
					var loggingGroup = loggingService.FindLoggingGroupByName(splitRow[d.Key]);
					if (loggingGroup != null)
					{
						loggingRecord = loggingService.CreateLoggingRecord(loggingGroup);
						_queryProvider.AddLoggingRecord(loggingRecord);
					}
					else
					{
						ignoredGroups.Add(splitRow[d.Key]);
					}
					if (varImport)
					{
						// varImport marks the older format, where the variable name is always
						// taken from split position 1 regardless of the header.
						var prop = loggingRecord?.GetType()?.GetProperty("VariableName");
						if (prop != null)
							prop.SetValue(loggingRecord, splitRow[1]);
					}
				}

				// When the group is unknown the record stays null, so the rest of the row is
				// skipped.
				if (loggingRecord != null)
				{
					// The property name must equal the mapped column name exactly, and the raw
					// string is assigned as is.
					var columnProperty = loggingRecord.GetType()?.GetProperty(d.Value);
					if (columnProperty != null)
						columnProperty.SetValue(loggingRecord, splitRow[d.Key]);

					// The string set by reflection is followed by a binding object stored in
					// Properties.
					if (d.Value == "VariableName")
					{
						IVariableService _variableService = DomainServiceLocator.Default.Resolve<IVariableService>();
						IBindingService _bindingService = DomainServiceLocator.Default.Resolve<IBindingService>();
						IVariable lVariable = _variableService.FindByName(splitRow[d.Key].TrimValueSuffix());
						var dic = new Dictionary<string, object>();
						if(lVariable != null)
						{
							dic = CreateBindingStructure(splitRow[d.Key].TrimValueSuffix(), lVariable.Id);
						}
						else
						{
							dic = CreateBindingStructure(splitRow[d.Key].TrimValueSuffix(), -1);
						}
						var b = _bindingService?.CreateAndSync("Variable", dic);
						loggingRecord.Properties["VariableName"] = b;
					}
				}
			} 
			
			return loggingRecord;
		}

		private static ILoggingRecord ImportDataLoggingRecords(ILoggingService loggingService, List<string> importRows, Dictionary<int, string> importDict, ILoggingRecord loggingRecord, int importHeaderIndex, bool isReplace, char delimiter, HashSet<string> ignoredGroups, bool varImport = false)
		{
			// All groups named in the file are cleared before any record is created. A group on
			// several rows is therefore cleared repeatedly, but never after its new rows are
			// added.
			if (isReplace)
			{
				// remove all existing records for each group in the file, before proceeding.
				for (int idx = importHeaderIndex + 1; idx < importRows.Count; idx++)
				{
					loggingRecord = null;
					string[] splitRow = importRows[idx].Split(delimiter);
					foreach (var d in importDict)
					{
						if (d.Value == loggingGroupName && d.Key < splitRow.Length)
						{
							loggingService.ClearAllLoggingRecords(splitRow[d.Key], false);
						}
					}
				}

				return ImportRecords(loggingService, importRows, importDict, loggingRecord, importHeaderIndex, delimiter, ignoredGroups, varImport);
			}
			else
			{
				return ImportRecords(loggingService, importRows, importDict, loggingRecord, importHeaderIndex, delimiter, ignoredGroups, varImport);
			}
		}

		private static ILoggingRecord ImportRecords(ILoggingService loggingService, List<string> importRows, Dictionary<int, string> importDict,
			ILoggingRecord loggingRecord, int importHeaderIndex, char delimiter, HashSet<string> ignoredGroups, bool varImport = false)
		{
			// import the records after the header row
			int totalRecords = importRows.Count - importHeaderIndex + 1;
			int current = 0;
			ILoggingRecord lastRecord = null;

			for (int idx = importHeaderIndex + 1; idx < importRows.Count; idx++)
			{
				loggingRecord = null;
				string[] splitRow = importRows[idx].Split(delimiter);
				var percent = ((double)current / totalRecords) * 100;
				current++;
				EventPublisher.Publish(new ImportLoggingProgressValueEvent((int)percent));
				loggingRecord = CreateLoggingRecordWithProperties(loggingService, importDict, loggingRecord, splitRow, current, totalRecords, ignoredGroups, varImport);
				// Validation is called for every row, including rows whose record is null.
				loggingService.ValidateLoggingRecord(loggingRecord);
				if (loggingRecord != null)
					lastRecord = loggingRecord;
			}

			EventPublisher.Publish(new ImportLoggingProgressValueEvent(100));

			return lastRecord;
		}
		//***Import section ends.
	}
}
