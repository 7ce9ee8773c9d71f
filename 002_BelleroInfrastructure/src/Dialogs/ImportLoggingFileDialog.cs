using System;
using System.Configuration;
using System.IO;
using System.Windows;
using Bellero.Infrastructure.Interfaces.Dialogs;
using Bellero.Utilities;
using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;
using DialogResult = System.Windows.Forms.DialogResult;
using FileDialogControlBase = FileDialogExtenders.FileDialogControlBase;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using static Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Infrastructure.Dialogs
{
    public class ImportLoggingFileDialog : IFileDialog, IExportDialog //Text File Dialog
    {
        #region field 

        private string _delimiter;
        private string _file;
        private bool _replace;
        public string FileFilter = string.Empty;
        public static string directoryPath = string.Empty;
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConfigurationManager.AppSettings["ProjectLocation"];

        #endregion field

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLoggingFileDialog"/> class. 
        /// </summary>        
        /// <param name="filter">Filter</param>
        public ImportLoggingFileDialog(string filter)
        {
            // Passed to OpenFileDialog.Filter, so it needs the same "Description|*.ext" pair
            // format.
            FileFilter = filter;

            // This shares the static-path behaviour of the export dialog, but with its own
            // statics, so import and export remember folders separately.
            ExportFolderPath = ProjectPath;

            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }
            //set by default \t delimiter 
            _delimiter = "\t";
        }
        /// <summary>
        /// Gets or sets tests the export folder path.
        /// </summary> get/set test folder path
        /// <value>
        /// The test export folder path.
        /// </value>
        public static string ExportFolderPath { get; set; }

        /// <summary>
        /// Gets or Sets Delimiter. Either tab or comma seperated.
        /// </summary>get/set Delimiters
        /// <value>
        /// The Delimiter value.
        /// </value>
        public string Delimiter
        {
            get { return _delimiter; }
            set
            {
                _delimiter = value;
            }
        }

        /// <summary>
        /// Gets or sets File.
        /// </summary>get/set file Selected
        public string File
        {
            get { return _file; }
            set { _file = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the selection is Replace.
        /// </summary>get/set Replace
        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the export process is valid or not.
        /// </summary>
        public bool IsFailed { get; set; }

        /// <summary>
        /// Method used to show Import Text file dialog.
        /// </summary>
        /// <returns>Dialog Result</returns>
        [CoverageExclude]
        public DialogResult ShowDialog()
        {
            var value = DialogResult.None;
            using (var dlg = new ImportOpenFileDialogControl())
            {
                var openFile = new OpenFileDialog();
                if (!string.IsNullOrEmpty(directoryPath) && ExportFolderPath != directoryPath)
                    ExportFolderPath = directoryPath;

                dlg.FileDlgInitialDirectory = ExportFolderPath;
                dlg.FileDlgCaption = LocExtension.GetLocalizedValue<string>(DataLoggingLocalizationAssembly + "TITLE_IMPORT_ALL_LOGGING");

                openFile.InitialDirectory = ExportFolderPath;
                openFile.Filter = FileFilter;
                openFile.FilterIndex = 1;
                openFile.DefaultExt = @".csv";
                openFile.FileName = @"*.csv";
                openFile.DereferenceLinks = false;
                // With CheckFileExists off, a typed name that does not exist is still returned as
                // OK, so readers of File must handle a missing file.
                openFile.CheckFileExists = false;
                openFile.RestoreDirectory = true;

                // Extra places are added only on Windows versions before 6.
                if (Environment.OSVersion.Version.Major < 6)
                    FileDialogPlaces.SetPlaces(openFile, "c:\\", 17, 6, 4, 20, 3);

                if (openFile.ShowDialogEx(dlg, new Wpf32Window(System.Windows.Application.Current?.MainWindow)) == DialogResult.OK)
                {
                    // This takes the radio choice made in the embedded control: true means
                    // replace, false means add.
                    Replace = dlg.Replace;
                    File = dlg.FileDlgFileName;
                    // The chosen folder is remembered statically for the next import.
                    directoryPath = System.IO.Path.GetDirectoryName(File);
                    ExportFolderPath = directoryPath;

                    value = DialogResult.OK;
                }
                else
                {
                    // On cancel, Replace and File keep their earlier values.
                    value = DialogResult.Ignore;
                }
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return value;
        }

    }
    
}
