/*
 * Writes the store's logging groups and records to a separated text file, one line per record
 * under a Columns header, and reads such a file back. The import matches groups by exact name,
 * creates the missing ones, and skips variables a group already logs. It adds the new groups and
 * then the new records to the store only after every line is read.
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

namespace Domain.Core.DataLoggingManagement
{
    /// <summary>What a logging import did: <see cref="Import"/> when it read the file (records it left out are named in
    /// <see cref="ImportResult.InformationParams"/>), <see cref="HasFail"/> when nothing could be imported.</summary>
    [Flags]
    public enum LoggingImportResultStatus
    {
        None = 0,
        Import = 1,
        HasFail = 2
    }

    public partial class LoggingService
    {
        /// <summary>
        /// Written as the export header; the import accepts a file only when its first line splits
        /// into exactly these names in this order.
        /// </summary>
        private static readonly string[] Columns = { "LoggingGroup", "VariableName", "Comments" };

        public Task<ExportResult> ExportAsync(ExportParams exportParams, ProgressReporter progressReporter)
        {
            if (exportParams == null) throw new ArgumentNullException(nameof(exportParams));
            // A null or empty separator falls back to a comma.
            var separator = string.IsNullOrEmpty(exportParams.Separator) ? "," : exportParams.Separator;
            var records = Select<LoggingRecord>(null);
            var lines = new List<string> { string.Join(separator, Columns) };
            foreach (var group in Select<LoggingGroup>(null).OrderBy(g => g.Order))
            {
                var groupRecords = records.Where(r => r.LoggingGroupId == group.UniqueId).OrderBy(r => r.Order).ToList();
                // A group without records is written as a line without a variable, so that it is imported again.
                lines.AddRange(groupRecords.Count == 0
                    ? new[] { string.Join(separator, group.Name, string.Empty, string.Empty) }
                    : groupRecords.Select(r => string.Join(separator, group.Name, PrimitiveValueConverter.ConvertToString(r.VariableName), r.Comments)));
            }

            try
            {
                // Only an IOException here becomes an error result; other exceptions reach the
                // caller.
                File.WriteAllLines(exportParams.FilePath, lines, Encoding.UTF8);
                progressReporter?.Report(new ProgressEventArgs(100, "EXPORT_LOGGING_TO"));
                return Task.FromResult(new ExportResult());
            }
            catch (IOException)
            {
                return Task.FromResult(new ExportResult { HasError = true, InformationKey = "ERROR_MESSAGE_FILE_IOERROR" });
            }
        }

        public async Task<ImportResult> ImportAsync(ImportParams importParams, CancellationToken cancellationToken = default)
        {
            if (importParams == null) throw new ArgumentNullException(nameof(importParams));
            // Empty lines are dropped before the header check, so a file of only empty lines
            // counts as corrupted.
            var lines = File.ReadAllLines(importParams.FilePath, Encoding.UTF8).Where(l => l.Length > 0).ToList();
            // A tab in the header selects tab separation and anything else selects a comma, so a
            // file written with another separator fails the header check.
            var separator = lines.FirstOrDefault()?.Contains('\t') == true ? '\t' : ',';
            if (lines.Count == 0 || !lines[0].Split(separator).SequenceEqual(Columns))
            {
                throw new CorruptedFileException(importParams.FilePath);
            }

            var result = new ImportResult();
            // Names match exactly and case-sensitively; groups created below join this dictionary,
            // so later lines with the same name reuse them.
            var groups = Select<LoggingGroup>(null).ToDictionary(g => g.Name, StringComparer.Ordinal);
            var records = Select<LoggingRecord>(null);
            var newGroups = new List<LoggingGroup>();
            var newRecords = new List<LoggingRecord>();
            foreach (var values in lines.Skip(1).Select(l => l.Split(separator)))
            {
                var groupName = values[0];
                if (!groups.TryGetValue(groupName, out var group))
                {
                    // A new group goes after all known ones: with three stored groups, the first
                    // new one gets Order 3.
                    group = new LoggingGroup { UniqueId = Guid.NewGuid(), Name = groupName, Order = groups.Count };
                    groups.Add(groupName, group);
                    newGroups.Add(group);
                    result.ImportSummary.AddImported(ObjectType.LoggingGroup, new NameIdPair(group.UniqueId, group.Name));
                }

                // A line holding only a group name, or an empty variable column, creates the group
                // if it is new but adds no record.
                var variableName = values.ElementAtOrDefault(1);
                if (string.IsNullOrEmpty(variableName))
                {
                    continue;
                }

                // A variable is logged once a group: a record on a variable the group already logs is left out.
                if (records.Concat(newRecords).Any(r => r.LoggingGroupId == group.UniqueId && PrimitiveValueConverter.ConvertToString(r.VariableName) == variableName))
                {
                    result.InformationParams.Add(variableName);
                    continue;
                }

                // Order counts the group's stored and new records: two stored plus one imported
                // gives Order 3, so the record goes last.
                var record = new LoggingRecord
                {
                    UniqueId = Guid.NewGuid(),
                    VariableName = variableName,
                    Comments = values.ElementAtOrDefault(2),
                    LoggingGroupId = group.UniqueId,
                    LoggingGroupName = group.Name,
                    Order = records.Concat(newRecords).Count(r => r.LoggingGroupId == group.UniqueId),
                };
                newRecords.Add(record);
                result.ImportSummary.AddImported(ObjectType.LoggingRecord, new NameIdPair(record.UniqueId, variableName));
            }

            // Groups are added before the records that point to them by LoggingGroupId.
            if (newGroups.Count > 0)
            {
                await AddRangeAsync(newGroups, null, cancellationToken).ConfigureAwait(false);
            }

            if (newRecords.Count > 0)
            {
                await AddRangeAsync(newRecords, null, cancellationToken).ConfigureAwait(false);
            }

            importParams.ProgressReporter?.Report(new ProgressEventArgs(100, "TITLE_IMPORT_ALL_LOGGING"));
            // A file that adds nothing, such as one holding only already-logged variables, ends
            // with HasError set.
            result.Imported = newGroups.Count + newRecords.Count > 0;
            result.HasError = !result.Imported;
            // Import is always set; with nothing added Status is 3 (Import | HasFail), otherwise
            // 1.
            result.Status = (int)(LoggingImportResultStatus.Import | (result.Imported ? LoggingImportResultStatus.None : LoggingImportResultStatus.HasFail));
            return result;
        }
    }
}
