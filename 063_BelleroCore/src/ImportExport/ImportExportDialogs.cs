/*
 * Dialog view models for importing and exporting delimited text files. The user types a path or
 * picks one with BrowseCommand, and the delimiter is held to comma or tab. On OK, the base class
 * rejects a blank path and then calls each subclass's IsPathValid. If the path passes, HandBack
 * copies the path, the delimiter and either the extension or the import option into a context
 * object that each view model owns, and DialogResult is set to true. The export classes target one
 * file or a folder; the import classes always allow commas and read one file or a whole folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Bellero.Core.ApplicationServices;
using Domain.Core.ImportExport;

namespace Bellero.Core.ImportExport
{
    /// <summary>What an export dialog hands back: where to write, with which delimiter and file extension.</summary>
    public class ExportDialogContext : DialogContext
    {
        public string Destination { get; set; }

        public string Delimiter { get; set; }

        public string Extension { get; set; }
    }

    /// <summary>What an import dialog hands back: what to read, with which delimiter, and the import option.</summary>
    public class ImportDialogContext : DialogContext
    {
        public string Destination { get; set; }

        public string Delimiter { get; set; }

        public ImportOption ImportOption { get; set; }
    }

    /// <summary>
    /// The part that import and export dialogs share: a path the user types or browses to, and the delimiter of the
    /// text files (comma-separated .csv, or tab-separated .txt when commas are not supported or not chosen).
    /// </summary>
    public abstract class FileTransferDialogViewModelBase : DialogViewModelBase
    {
        public const string Comma = ",";
        public const string Tab = "\t";

        private string _path;
        private string _delimiter;

        protected FileTransferDialogViewModelBase(IDialogService dialogService, bool isCommaDelimiterSupported)
        {
            DialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            IsCommaDelimiterSupported = isCommaDelimiterSupported;
            // Starts with a comma when commas are supported and with a tab otherwise, so Extension
            // and Filter are valid before the user chooses anything.
            _delimiter = isCommaDelimiterSupported ? Comma : Tab;
            // Browse returns null or empty when the user cancels, so the path the user already
            // typed stays as it was.
            BrowseCommand = new DelegateCommand(_ =>
            {
                var chosen = Browse();
                if (!string.IsNullOrEmpty(chosen))
                {
                    Path = chosen;
                }
            });
        }

        protected IDialogService DialogService { get; }

        public bool IsCommaDelimiterSupported { get; }

        public ICommand BrowseCommand { get; }

        public string Path
        {
            get => _path;
            set => SetProperty(ref _path, value);
        }

        public string Delimiter
        {
            get => _delimiter;
            // Only a comma, and only when commas are supported, is kept; every other value becomes
            // a tab, including null. For example, setting ";" stores a tab, and Extension then
            // gives ".txt".
            set => SetProperty(ref _delimiter, IsCommaDelimiterSupported && value == Comma ? Comma : Tab);
        }

        public string Extension => Delimiter == Comma ? ".csv" : ".txt";

        protected string Filter => Delimiter == Comma ? "CSV (*.csv)|*.csv" : "Text (*.txt)|*.txt";

        /// <summary>Asks the user for the path; null or empty when cancelled.</summary>
        protected abstract string Browse();

        /// <summary>Whether the typed path may be handed back.</summary>
        protected abstract bool IsPathValid(string path);

        /// <summary>
        /// OK is always enabled, so the path is checked in ExecuteOkAsync instead.
        /// </summary>
        protected override bool CanExecuteOkCommand(object obj) => true;

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            // A null or blank path fails here, so IsPathValid never receives one. When the result
            // is false, nothing is handed back and DialogResult is left unset.
            if (string.IsNullOrWhiteSpace(Path) || !IsPathValid(Path))
            {
                return Task.FromResult(false);
            }

            // The context is filled before DialogResult is set, so whatever reads the result also
            // finds the values.
            HandBack();
            DialogContext.DialogResult = true;
            return Task.FromResult(true);
        }

        protected abstract void HandBack();
    }

    public abstract class ExportDialogViewModelBase : FileTransferDialogViewModelBase
    {
        /// <summary>
        /// A single context is created for the life of the view model; HandBack overwrites its
        /// fields on each successful OK.
        /// </summary>
        private readonly ExportDialogContext _context = new ExportDialogContext();

        protected ExportDialogViewModelBase(IDialogService dialogService, bool isCommaDelimiterSupported)
            : base(dialogService, isCommaDelimiterSupported)
        {
        }

        public override DialogContext DialogContext
        {
            get => _context;
            // The base class cannot replace the context, so the object the caller reads is always
            // this one.
            protected set => throw new NotSupportedException();
        }

        protected override void HandBack()
        {
            _context.Destination = Path;
            _context.Delimiter = Delimiter;
            _context.Extension = Extension;
        }
    }

    /// <summary>Export to one file: the file name gets the delimiter's extension.</summary>
    public class ExportFileDialogViewModel : ExportDialogViewModelBase
    {
        private readonly string _defaultFileName;

        public ExportFileDialogViewModel(IDialogService dialogService, string defaultFileName, bool isCommaDelimiterSupported)
            : base(dialogService, isCommaDelimiterSupported)
        {
            _defaultFileName = defaultFileName;
        }

        /// <summary>
        /// The save dialog suggests the default name with its extension replaced by the
        /// delimiter's. For example, "Report.xlsx" with a comma becomes "Report.csv", and a null
        /// default name counts as empty. The dialog is not asked to confirm overwriting an existing
        /// file.
        /// </summary>
        protected override string Browse() => DialogService.ShowSaveFileDialog(new FileDialogOptions
        {
            Filter = Filter,
            InitialFileName = System.IO.Path.ChangeExtension(_defaultFileName ?? string.Empty, Extension),
            DefaultExtension = Extension,
            OverwritePrompt = false
        });

        protected override bool IsPathValid(string path)
        {
            // The path must end in a file name, and a folder, when one is given, must already
            // exist. For example, "out.csv" passes because its folder part is empty, while a path
            // ending in a separator fails.
            var folder = System.IO.Path.GetDirectoryName(path);
            return !string.IsNullOrEmpty(System.IO.Path.GetFileName(path)) && (string.IsNullOrEmpty(folder) || Directory.Exists(folder));
        }
    }

    /// <summary>Export into a folder (one file per exported group).</summary>
    public class ExportFolderDialogViewModel : ExportDialogViewModelBase
    {
        public ExportFolderDialogViewModel(IDialogService dialogService, bool isCommaDelimiterSupported)
            : base(dialogService, isCommaDelimiterSupported)
        {
        }

        /// <summary>
        /// The folder dialog opens at the path typed so far.
        /// </summary>
        protected override string Browse() => DialogService.ShowFolderDialog(new FileDialogOptions { InitialDirectory = Path });

        /// <summary>
        /// Only an existing folder is accepted; the folder is not created here.
        /// </summary>
        protected override bool IsPathValid(string path) => Directory.Exists(path);
    }

    public abstract class ImportDialogViewModelBase : FileTransferDialogViewModelBase
    {
        private readonly ImportDialogContext _context = new ImportDialogContext();

        protected ImportDialogViewModelBase(ImportInfoParams importInfo, IDialogService dialogService)
            : base(dialogService, true)
        {
            // ImportInfo is required because HandBack reads its ImportOption.
            ImportInfo = importInfo ?? throw new ArgumentNullException(nameof(importInfo));
        }

        public ImportInfoParams ImportInfo { get; }

        public override DialogContext DialogContext
        {
            get => _context;
            protected set => throw new NotSupportedException();
        }

        protected override void HandBack()
        {
            _context.Destination = Path;
            _context.Delimiter = Delimiter;
            // The import option is read from ImportInfo at the moment of hand-back, not when the
            // dialog was built.
            _context.ImportOption = ImportInfo.ImportOption;
        }
    }

    /// <summary>Import from one file; its extension chooses the delimiter.</summary>
    public class ImportFileDialogViewModel : ImportDialogViewModelBase
    {
        public ImportFileDialogViewModel(ImportInfoParams importInfo, IDialogService dialogService)
            : base(importInfo, dialogService)
        {
        }

        protected override string Browse()
        {
            var chosen = DialogService.ShowOpenFileDialog(new OpenFileDialogOptions { Filter = "CSV (*.csv)|*.csv|Text (*.txt)|*.txt" });
            // An empty result means the user cancelled; otherwise only the first chosen file is
            // used.
            if (chosen.Length == 0)
            {
                return null;
            }

            // The file's extension sets the delimiter, ignoring case: "Data.CSV" gives a comma,
            // and ".txt" or any other extension gives a tab. The delimiter is set before the path
            // is returned, so both change together.
            Delimiter = string.Equals(System.IO.Path.GetExtension(chosen[0]), ".csv", StringComparison.OrdinalIgnoreCase) ? Comma : Tab;
            return chosen[0];
        }

        /// <summary>
        /// The file must already exist when OK is pressed.
        /// </summary>
        protected override bool IsPathValid(string path) => File.Exists(path);
    }

    /// <summary>Import every file of a folder.</summary>
    public class ImportFolderDialogViewModel : ImportDialogViewModelBase
    {
        public ImportFolderDialogViewModel(ImportInfoParams importInfo, IDialogService dialogService)
            : base(importInfo, dialogService)
        {
        }

        protected override string Browse() => DialogService.ShowFolderDialog(new FileDialogOptions { InitialDirectory = Path });

        protected override bool IsPathValid(string path) => Directory.Exists(path);
    }
}
