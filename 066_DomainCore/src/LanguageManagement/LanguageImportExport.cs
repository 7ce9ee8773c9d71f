/*
 * Writes the project's languages and texts to a separated text file and reads such a file back
 * into the store. Export orders languages by their Order and texts by their ID, writing one cell
 * per language in each row. Import maps each language column to a held or new table by its name,
 * then builds every text row on a copy of the held text, and stores the tables, then the new
 * texts, then the changed ones. ReadRows takes a plain or zipped file and splits it at the
 * separator its first line names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Microsoft.VisualBasic.FileIO;

namespace Domain.Core.LanguageManagement
{
    /// <summary>
    /// The language table's file: a "sep=" line naming the separator, the count of texts, then the rows "Language" (the
    /// languages' names), "Language Font Type" and "Language ID", a "Text ID" line and one row a text: its ID, then its
    /// translation in each language. An import reads it as written or zipped; a language is matched by its name (an
    /// unknown one is added), a text by its ID: a new ID adds the text, a held one changes its translations unless the
    /// import only creates new texts.
    /// </summary>
    public partial class LanguageService
    {
        /// <summary>
        /// Used when the export names no separator, and when an imported file's first line names
        /// none.
        /// </summary>
        private const string DefaultSeparator = "\t";

        public Task<ExportResult> Export(ExportParams exportParams, ProgressReporter progressReporter, CancellationToken cancellationToken = default)
        {
            if (exportParams == null) throw new ArgumentNullException(nameof(exportParams));
            var separator = string.IsNullOrEmpty(exportParams.Separator) ? DefaultSeparator : exportParams.Separator;
            var tables = Select<LanguageTable>(null).OrderBy(t => t.Order).ToList();
            var texts = Select<LanguageText>(null).OrderBy(t => t.Id).ToList();
            // Import finds these rows by their first cell, so the heads written here must stay
            // equal to the strings it searches for.
            var lines = new List<string>
            {
                "sep=" + separator,
                string.Join(separator, "Export Text ID Count", texts.Count.ToString(CultureInfo.InvariantCulture)),
                string.Empty,
                Row(separator, "Language", tables.Select(t => t.Name)),
                Row(separator, "Language Font Type", tables.Select(t => t.FontType.ToString(CultureInfo.InvariantCulture))),
                Row(separator, "Language ID", tables.Select(t => t.Id.ToString(CultureInfo.InvariantCulture))),
                "Text ID"
            };
            // A missing translation writes an empty cell, so each row has one cell per table in
            // the order of the "Language" row; tables A and B with text 5 holding only A's "Hi"
            // give "5", "Hi", "".
            lines.AddRange(texts.Select(text => Row(separator, text.Id.ToString(CultureInfo.InvariantCulture),
                tables.Select(t => text.Texts.TryGetValue(t.UniqueId, out var translation) ? translation : string.Empty))));
            // Only an IOException becomes an error result; any other exception reaches the caller.
            try
            {
                File.WriteAllLines(exportParams.FilePath, lines, Encoding.UTF8);
                progressReporter?.Report(new ProgressEventArgs(100, "TXT_EXPORT_TITLE"));
                return Task.FromResult(new ExportResult());
            }
            catch (IOException)
            {
                return Task.FromResult(new ExportResult { HasError = true, InformationKey = "ERROR_MESSAGE_FILE_IOERROR" });
            }
        }

        public async Task<ImportResult> Import(ImportParams importParams, CancellationToken cancellationToken = default)
        {
            if (importParams == null) throw new ArgumentNullException(nameof(importParams));
            var rows = ReadRows(importParams.FilePath);
            // The first row whose first cell equals the head exactly wins; without a font row, new
            // tables get font 0.
            var names = rows.FirstOrDefault(r => r[0] == "Language");
            var fonts = rows.FirstOrDefault(r => r[0] == "Language Font Type");
            var textStart = rows.FindIndex(r => r[0] == "Text ID");
            if (names == null || textStart < 0)
            {
                throw new CorruptedFileException(importParams.FilePath);
            }

            var tables = Select<LanguageTable>(null);
            var newTables = new List<LanguageTable>();
            // Column i of this list belongs to cell i + 1 of each row; an empty language name
            // gives null, so that cell is skipped.
            var columns = names.Skip(1).Select((name, index) =>
            {
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                // New tables are searched too, so two columns with one name share a table, and the
                // later column's cell wins.
                var table = tables.Concat(newTables).FirstOrDefault(t => t.Name == name);
                if (table == null)
                {
                    // A missing or unparsable cell leaves fontType at 0, the default font.
                    int.TryParse(fonts?.ElementAtOrDefault(index + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var fontType);
                    // Orders follow the held tables: with 3 held, the first new table gets 3 and
                    // the next 4. AddRangeAsync gives it a free Id when its Id is not positive or
                    // is taken.
                    table = new LanguageTable { UniqueId = Guid.NewGuid(), Name = name, FontType = fontType, Order = tables.Count + newTables.Count };
                    newTables.Add(table);
                }

                return table;
            }).ToList();

            // Texts sharing an ID are keyed by the first of them.
            var held = Select<LanguageText>(null).GroupBy(t => t.Id).ToDictionary(g => g.Key, g => g.First());
            var newTexts = new List<LanguageText>();
            var changedTexts = new List<LanguageText>();
            foreach (var row in rows.Skip(textStart + 1))
            {
                // Rows whose first cell is not a positive integer are skipped, as are repeats of
                // an ID already read as new.
                if (!long.TryParse(row[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) || id <= 0 || newTexts.Any(t => t.Id == id))
                {
                    continue;
                }

                var isHeld = held.TryGetValue(id, out var heldText);
                // Only CreateNewOnly leaves held texts alone; every other option changes them.
                if (isHeld && importParams.ImportOption == ImportOption.CreateNewOnly)
                {
                    continue;
                }

                // Keeping the held UniqueId makes the update replace that text; a new text gets
                // Order 0.
                var importedText = new LanguageText { UniqueId = isHeld ? heldText.UniqueId : Guid.NewGuid(), Id = id, Name = heldText?.Name, Order = heldText?.Order ?? 0 };
                // Held translations are copied first, so languages the file lacks keep their text.
                foreach (var translation in heldText?.Texts ?? new Dictionary<Guid, string>())
                {
                    importedText.Texts[translation.Key] = translation.Value;
                }

                // A row shorter than the columns leaves the later languages as they were; an empty
                // cell sets an empty translation.
                for (var column = 0; column < columns.Count && column + 1 < row.Length; column++)
                {
                    if (columns[column] != null)
                    {
                        importedText.Texts[columns[column].UniqueId] = row[column + 1];
                    }
                }

                (isHeld ? changedTexts : newTexts).Add(importedText);
            }

            // Tables are stored before texts, whose translations are keyed by the tables'
            // UniqueIds.
            await AddRangeAsync(newTables, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            await AddRangeAsync(newTexts, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            await UpdateRangeAsync(changedTexts, null, cancellationToken).ConfigureAwait(false);
            importParams.ProgressReporter?.Report(new ProgressEventArgs(100, "TXT_LANGUAGE_IMPORTDIALOG_TITLE"));
            // A changed text counts even when its cells equal the held translations.
            var result = new ImportResult { Imported = newTables.Count + newTexts.Count + changedTexts.Count > 0 };
            result.InformationKey = result.Imported ? null : "ERROR_MESSAGE_UNSUCCESS_IMPORT";
            return result;
        }

        /// <summary>
        /// The head cell is written as given; only the cells are quoted.
        /// </summary>
        private static string Row(string separator, string head, IEnumerable<string> cells) =>
            string.Join(separator, new[] { head }.Concat(cells.Select(cell => Quote(cell ?? string.Empty, separator))));

        /// <summary>A cell holding a quote, a line break or the separator is quoted, its quotes doubled.</summary>
        private static string Quote(string cell, string separator) =>
            cell.IndexOfAny(new[] { '"', '\r', '\n', ',' }) >= 0 || cell.Contains(separator) ? "\"" + cell.Replace("\"", "\"\"") + "\"" : cell;

        /// <summary>The rows of the file (of its first entry when it is zipped), split at the separator its "sep=" line names.</summary>
        private static List<string[]> ReadRows(string filePath)
        {
            string content;
            using (var stream = File.OpenRead(filePath))
            {
                // Zip files begin with the bytes "PK"; the position is reset so either reader
                // starts at the first byte.
                var zipped = stream.ReadByte() == 'P' && stream.ReadByte() == 'K';
                stream.Position = 0;
                if (zipped)
                {
                    // Only the first entry is read; an archive with no entry makes First throw.
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                    using (var reader = new StreamReader(archive.Entries.First().Open(), Encoding.UTF8))
                    {
                        content = reader.ReadToEnd();
                    }
                }
                else
                {
                    using (var reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        content = reader.ReadToEnd();
                    }
                }
            }

            // Trim also strips a tab, so "sep=" followed by a tab leaves an empty separator, which
            // the parser's setup turns back into the default tab.
            var firstLine = content.Split('\n').FirstOrDefault()?.Trim() ?? string.Empty;
            var separator = firstLine.StartsWith("sep=", StringComparison.OrdinalIgnoreCase) ? firstLine.Substring(4) : DefaultSeparator;
            var rows = new List<string[]>();
            // The parser reads quoted cells with doubled quotes, as Quote writes them;
            // TrimWhiteSpace is off so cells keep their spaces. The "sep=" line itself becomes a
            // row that no head search matches.
            using (var parser = new TextFieldParser(new StringReader(content)) { TrimWhiteSpace = false })
            {
                parser.SetDelimiters(string.IsNullOrEmpty(separator) ? DefaultSeparator : separator);
                while (!parser.EndOfData)
                {
                    var fields = parser.ReadFields();
                    // Rows with no fields are dropped, so Import can always read r[0].
                    if (fields != null && fields.Length > 0)
                    {
                        rows.Add(fields);
                    }
                }
            }

            return rows;
        }
    }
}
