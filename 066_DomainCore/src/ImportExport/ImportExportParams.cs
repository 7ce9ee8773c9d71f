using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.Common;

namespace Domain.Core.ImportExport
{
    /// <summary>The kind of file an import reads.</summary>
    public enum ImportFileType
    {
        CsvImport,
        Text,
        ZippedCsvFile,

        /// <summary>A PLC's symbol file, read by the symbol-sharing engine.</summary>
        Symbol
    }

    /// <summary>What an import reads: the file, its kind, the store that takes the objects and where progress goes.</summary>
    public class ImportParams
    {
        public ImportParams(string filePath, ImportFileType fileType, StoreInfo storeInfo, ProgressReporter progressReporter)
        {
            FilePath = filePath;
            FileType = fileType;
            StoreInfo = storeInfo;
            ProgressReporter = progressReporter;
        }

        public string FilePath { get; }

        public ImportFileType FileType { get; }

        public StoreInfo StoreInfo { get; }

        public ProgressReporter ProgressReporter { get; }

        /// <summary>How the imported objects meet those the store holds.</summary>
        public ImportOption ImportOption { get; set; }
    }

    /// <summary>What an import of a PLC's symbol file reads: the file, its format and the equipment whose symbols it holds.</summary>
    public class SymbolImportParams : ImportParams
    {
        public SymbolImportParams(string filePath, ImportFileType fileType, StoreInfo storeInfo, ProgressReporter progressReporter)
            : base(filePath, fileType, storeInfo, progressReporter)
        {
        }

        /// <summary>The equipment (the PLC) whose symbols the file holds; the symbol folder takes its name.</summary>
        public string EquipmentName { get; set; }

        /// <summary>The file's format, by the extension the import dialog shows (".L5X").</summary>
        public string FileFormat { get; set; }

        /// <summary>The format's place among those the import dialog offered.</summary>
        public int FilterIndex { get; set; }

        /// <summary>The scan rate of the variables the import adds.</summary>
        public object ScanRate { get; set; }

        /// <summary>The password of an encrypted symbol file.</summary>
        public System.Security.SecureString Password { get; set; }

        /// <summary>The import reads the file of a symbol link again.</summary>
        public bool IsSymbolUpdate { get; set; }

        /// <summary>The device of the system project the symbols come from, in system mode ("root/child"); null otherwise.</summary>
        public string SystemModeInfo { get; set; }

        /// <summary>Asked for the container to read when the file holds several; returns the one picked.</summary>
        public Func<IList<string>, string> SelectSymbolContainerCallback { get; set; }

        /// <summary>The container of the file to read, once picked; null for the file as a whole.</summary>
        public string SelectedContainer { get; set; }
    }

    /// <summary>The objects an import added, by kind, and those it left out, by the reason (a localization key).</summary>
    public class ImportSummary : IEnumerable<NameIdPair>
    {
        public ImportSummaryItems<ObjectType> ImportedItems { get; } = new ImportSummaryItems<ObjectType>();

        public ImportSummaryItems<string> InvalidItems { get; } = new ImportSummaryItems<string>();

        public void AddImported(ObjectType objectType, NameIdPair item) => Add(ImportedItems, objectType, item);

        public void AddInvalid(string reason, NameIdPair item) => Add(InvalidItems, reason, item);

        /// <summary>Every entry, added ones first.</summary>
        public IEnumerator<NameIdPair> GetEnumerator() => ImportedItems.Values.Concat(InvalidItems.Values).SelectMany(l => l).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static void Add<TKey>(IDictionary<TKey, IList<NameIdPair>> items, TKey key, NameIdPair item)
        {
            if (!items.TryGetValue(key, out var list))
            {
                items[key] = list = new List<NameIdPair>();
            }

            list.Add(item);
        }
    }

    /// <summary>The entries of an import summary by kind or reason.</summary>
    public class ImportSummaryItems<TKey> : Dictionary<TKey, IList<NameIdPair>>
    {
        /// <summary>The entries of <paramref name="key"/>; none when it has none.</summary>
        public IList<NameIdPair> GetValues(TKey key) => TryGetValue(key, out var items) ? items : new List<NameIdPair>();
    }

    /// <summary>How an import ended: whether it added anything, the message to show (a localization key with its values), and its summary.</summary>
    public class ImportResult
    {
        public bool Imported { get; set; }

        public bool HasError { get; set; }

        /// <summary>A value of the importing service's own status flags.</summary>
        public int Status { get; set; }

        public string InformationKey { get; set; }

        public IList<object> InformationParams { get; set; } = new List<object>();

        public ImportSummary ImportSummary { get; } = new ImportSummary();
    }

    /// <summary>What an export writes: the file and the separator of its values.</summary>
    public class ExportParams
    {
        public ExportParams(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public string Separator { get; set; } = ",";
    }

    /// <summary>How an export ended: an error, with the message to show (a localization key).</summary>
    public class ExportResult
    {
        public bool HasError { get; set; }

        public string InformationKey { get; set; }
    }

    /// <summary>The file was written by a newer version.</summary>
    public class FileCompatibilityException : Exception
    {
        public FileCompatibilityException(string message)
            : base(message)
        {
        }
    }

    /// <summary>The file cannot be read as the kind of file it claims to be.</summary>
    public class CorruptedFileException : Exception
    {
        public CorruptedFileException(string message)
            : base(message)
        {
        }
    }
}
