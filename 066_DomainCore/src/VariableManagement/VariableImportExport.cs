/*
 * Reads and writes the project's top-level variables as a delimited text file, and sends a
 * symbol-file import down the symbol path. Import reads every line and takes the separator from
 * the header. It checks each row against the names taken so far and the known data types, then
 * adds the accepted rows to the store in one call. Export writes the header from the same column
 * list, then one line per top-level variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.ValidationSystem;

namespace Domain.Core.VariableManagement
{
    /// <summary>
    /// The variables' file: a header line, then one variable a line with its name, data type, dimension, description
    /// and initial value, separated by the export's separator (a comma or a tab). An import adds the variables whose
    /// name is valid and free and whose data type is an elementary type or a data type of the store, and lists the others.
    /// </summary>
    public partial class VariableService
    {
        /// <summary>
        /// Export writes the header in this order; import compares only the first two entries.
        /// </summary>
        private static readonly string[] Columns = { "Name", "DataType", "Dimension", "Description", "InitialValue" };

        public async Task<ImportResult> Import(ImportParams importParams, CancellationToken cancellationToken = default)
        {
            if (importParams == null) throw new ArgumentNullException(nameof(importParams));
            if (importParams.FileType == ImportFileType.Symbol)
            {
                // Import parameters of another class are wrapped in new SymbolImportParams built
                // from their path, type, store info and progress reporter.
                return await ImportSymbolsAsync(importParams as SymbolImportParams ?? new SymbolImportParams(importParams.FilePath, importParams.FileType, importParams.StoreInfo, importParams.ProgressReporter), cancellationToken).ConfigureAwait(false);
            }

            // Empty lines are dropped first, so a file of blank lines counts as empty and fails
            // the header check below.
            var lines = File.ReadAllLines(importParams.FilePath, Encoding.UTF8).Where(l => l.Length > 0).ToList();
            // A tab anywhere in the header makes tab the separator for every line; otherwise rows
            // are split on commas.
            var separator = lines.FirstOrDefault()?.Contains('\t') == true ? '\t' : ',';
            if (lines.Count == 0 || !lines[0].Split(separator).Take(2).SequenceEqual(Columns.Take(2)))
            {
                throw new CorruptedFileException(importParams.FilePath);
            }

            var result = new ImportResult();
            var udts = new HashSet<string>(Select<VariableType>(t => t.ParentId == null).Select(t => t.Name));
            // Each accepted row adds its name here, so a second row with the same name in the file
            // is also rejected.
            var names = new HashSet<string>(Select<Variable>(v => v.ParentId == null).Select(v => v.Name));
            var toAdd = new List<Variable>();
            foreach (var values in lines.Skip(1).Select(l => l.Split(separator)))
            {
                var variable = new Variable { UniqueId = Guid.NewGuid(), Name = values[0], DataType = values.ElementAtOrDefault(1) };
                variable.Dimension = string.IsNullOrEmpty(values.ElementAtOrDefault(2)) ? null : values[2];
                variable.IsArray = variable.Dimension != null;
                variable.Description = values.ElementAtOrDefault(3);
                // An empty cell takes the type's default, e.g. BOOL gives false and STRING an
                // empty text; a filled cell is kept as the raw text.
                variable.InitialValue = string.IsNullOrEmpty(values.ElementAtOrDefault(4)) ? VariableHelper.GetDefaultInitialValue(variable.DataType) : values[4];
                var item = new NameIdPair(variable.UniqueId, variable.Name);
                // The name is checked before the data type, so a row that fails both is listed
                // once, under the name.
                if (NameValidationHelper.ValidateName(ObjectType.Variable, variable.Name).Any() || names.Contains(variable.Name))
                {
                    result.ImportSummary.AddInvalid("VariableName", item);
                }
                else if (!VariableType.IsPrimitiveType(variable.DataType) && !udts.Contains(variable.DataType))
                {
                    result.ImportSummary.AddInvalid("VariableDataType", item);
                }
                else
                {
                    names.Add(variable.Name);
                    toAdd.Add(variable);
                    result.ImportSummary.AddImported(ObjectType.Variable, item);
                }

                // The percentage is accepted rows out of data rows: with 4 data rows and 2
                // accepted so far, 2*100/4 gives 50.
                importParams.ProgressReporter?.Report(new ProgressEventArgs(toAdd.Count * 100 / Math.Max(1, lines.Count - 1), "TXT_VARIABLE_IMPORT_PROGRESS_TITLE"));
            }

            if (toAdd.Count > 0)
            {
                await AddRangeAsync<Variable>(toAdd, null, cancellationToken).ConfigureAwait(false);
            }

            result.Imported = toAdd.Count > 0;
            result.InformationKey = result.Imported ? null : "ERROR_MESSAGE_UNSUCCESS_IMPORT";
            return result;
        }

        public Task<ExportResult> Export(ExportParams exportParams, ProgressReporter progressReporter, CancellationToken cancellationToken = default)
        {
            if (exportParams == null) throw new ArgumentNullException(nameof(exportParams));
            var separator = string.IsNullOrEmpty(exportParams.Separator) ? "," : exportParams.Separator;
            var lines = new List<string> { string.Join(separator, Columns) };
            // Only variables without a parent are written; a null dimension or description becomes
            // an empty cell.
            lines.AddRange(Select<Variable>(v => v.ParentId == null).Select(v =>
                string.Join(separator, v.Name, v.DataType, v.Dimension, v.Description, PrimitiveValueConverter.ConvertToString(v.InitialValue))));
            try
            {
                File.WriteAllLines(exportParams.FilePath, lines, Encoding.UTF8);
                progressReporter?.Report(new ProgressEventArgs(100, "EXPORT_VARIABLES_TO"));
                return Task.FromResult(new ExportResult());
            }
            catch (IOException)
            {
                // Only IOException and its subclasses become an error result; any other exception
                // from writing reaches the caller.
                return Task.FromResult(new ExportResult { HasError = true, InformationKey = "ERROR_MESSAGE_FILE_IOERROR" });
            }
        }
    }
}
