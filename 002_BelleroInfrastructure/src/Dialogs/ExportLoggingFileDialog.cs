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
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using static Bellero.Infrastructure.Constants.Localization;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// Export Logging file dialog implementation.
    /// </summary>
    public class ExportLoggingFileDialog : IFileDialog, IExportDialog  //Text File Dialog
    {
        #region field

        private string _delimiter;
        private string _file;
        public string FileFilter = string.Empty;
        public static string directoryPath = string.Empty;
        /// <summary>
        /// The configured ProjectLocation is appended straight to the Personal folder with no
        /// separator, so the setting has to begin with a path separator to land inside that folder.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConfigurationManager.AppSettings["ProjectLocation"];


        #endregion field

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportLoggingFileDialog"/> class. 
        /// </summary>        
        /// <param name="filter">Filter</param>
        public ExportLoggingFileDialog(string filter)
        {
            // Passed unchanged to SaveFileDialog.Filter, so it must follow the "Description|*.ext"
            // pair format or the dialog throws when the filter is assigned.
            FileFilter = filter;

            // ExportFolderPath is static, so every new instance resets it to the project folder
            // until ShowDialog applies the remembered directoryPath.
            ExportFolderPath = ProjectPath;

            // The folder is created up front so the dialog's initial directory exists the first
            // time it opens.
            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }            
        }

        /// <summary>
        /// Gets or sets the export folder path.
        /// </summary>
        /// <value>
        /// The export folder path.
        /// </value>
        public static string ExportFolderPath { get; set; }
        
        /// <summary>
        /// Gets or Sets delimiter of file. Either tab or comma separated.
        /// </summary>
        /// <value>
        /// The delimiter value.
        /// </value>
        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }
        
        /// <summary>
        /// Gets or sets the path to the exported file.
        /// </summary>
        public string File
        {
            get { return _file; }
            set { _file = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Replace is selected or not during database file import.
        /// </summary>
        public bool Replace
        {
            // Export never asks replace or add, so this always reports true and the setter
            // discards any value.
            get { return true; }
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether the export process failed. 
        /// </summary>
        public bool IsFailed { get; set; }
        
        public Window GetMainWindow()
        {
            return Application.Current?.MainWindow;
        }

        /// <summary>
        /// Method used to show Export Text file dialog.
        /// </summary>
        /// <returns>Dialog Result</returns>
        [CoverageExclude]
        public DialogResult ShowDialog()
        {
            var value = DialogResult.None;
            using (var dlg = new ExportSaveFileDialogControl())
            {
                var saveFile = new SaveFileDialog();
                // directoryPath is static and outlives the instance, so the folder of the last
                // chosen file wins over the project folder on later exports.
                if (!string.IsNullOrEmpty(directoryPath) && ExportFolderPath != directoryPath)
                    ExportFolderPath = directoryPath;

                dlg.FileDlgInitialDirectory = ExportFolderPath;
                dlg.FileDlgCaption = LocExtension.GetLocalizedValue<string>(DataLoggingLocalizationAssembly + "EXPORT_LOGGING_TO");

                saveFile.InitialDirectory = ExportFolderPath;
                saveFile.Filter = FileFilter;
                saveFile.FilterIndex = 1;
                saveFile.DefaultExt = @".csv";
                // The "*.csv" pattern in the name box lists only CSV files until the user types a
                // real name.
                saveFile.FileName = @"*.csv";
                saveFile.DereferenceLinks = false;
                saveFile.CheckFileExists = false;
                saveFile.RestoreDirectory = true;

                // Extra places are added only on Windows versions before 6, the older dialog
                // style. Newer versions skip this call.
                if (Environment.OSVersion.Version.Major < 6)
                    FileDialogPlaces.SetPlaces(saveFile, "c:\\", 17, 6, 4, 20, 3);

                if (saveFile.ShowDialogEx(dlg, new Wpf32Window(GetMainWindow())) == DialogResult.OK)
                {
                    // Any combo text other than "Comma" gives a tab, and that includes an empty
                    // value.
                    Delimiter = dlg.GetDelimiter() == "Comma" ? "," : "\t";
                    File = dlg.FileDlgFileName;
                    // Both static paths take the chosen file's folder so the next export opens
                    // there.
                    directoryPath = Path.GetDirectoryName(File);
                    ExportFolderPath = directoryPath;

                    value = DialogResult.OK;
                }
                else
                {
                    // IsFailed is copied only when the dialog does not return OK. After a
                    // successful pick it keeps its earlier value.
                    IsFailed = dlg.IsFailed;
                    value = DialogResult.Ignore;
                }
            }
            // This forces a collection and waits for finalizers, so objects left behind by the
            // dialog are cleaned up before the result is returned.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return value;
        }

    }

    /// <summary>
    /// Win32Window class implementation.
    /// </summary>
    public class Wpf32Window : IWin32Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Wpf32Window"/> class.
        /// </summary>
        /// <param name="wpfWindow">WPF window</param>
        public Wpf32Window(Window wpfWindow)
        {
            // With no main window the Handle stays IntPtr.Zero, and the dialog opens without an
            // owner.
            if (wpfWindow != null)
                Handle = new System.Windows.Interop.WindowInteropHelper(wpfWindow).Handle;
        }

        /// <summary>
        /// Gets the Handle.
        /// </summary>
        public IntPtr Handle { get; private set; }
    }

}
