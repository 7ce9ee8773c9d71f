/*
 * Shows a save dialog extended with the delimiter panel and, on OK, exposes the chosen file path
 * and delimiter for the caller. The last chosen folder lives in static fields, so every instance
 * shares it and it survives between dialogs, while each constructor resets the start folder to the
 * project path and creates that folder if absent. Wpf32Window lets the WinForms dialog be owned by
 * the WPF main window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Configuration;

using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;

using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Dialogs;
using Bellero.Utilities;

namespace Bellero.Modules.Variables
{
    public class ExportVariableFileDialog : IExportDialog
    {
        public string FileFilter = string.Empty;
        /// <summary>
        /// Set only after a successful save; a non-empty value overrides the project path on the
        /// next ShowDialog.
        /// </summary>
        public static string directoryPath = string.Empty;
        public static string ExportFolderPath { get; set; }
        /// <summary>
        /// The ProjectLocation setting is appended by plain concatenation, so it needs its own
        /// leading separator; when the setting is absent the result is the Documents path itself.
        /// </summary>
        public static string ProjectPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConfigurationManager.AppSettings["ProjectLocation"];
        private string _delimiter;
        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        private string _file;
        public string File
        {
            get { return _file; }
            set { _file = value; }
        }
        public bool IsFailed { get; set; }

        public ExportVariableFileDialog(string filter)
        {
            FileFilter = filter;
            ExportFolderPath = ProjectPath;
            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }
        }

        [CoverageExclude]
        public DialogResult ShowDialog()
        {
            DialogResult result = DialogResult.None;
            using (ExportSaveFileDialogControl control = new ExportSaveFileDialogControl())
            {
                SaveFileDialog dialog = new SaveFileDialog();
                // Example: after a save to D:\out\a.csv, directoryPath is D:\out, so a new
                // instance opens in D:\out even though its constructor set ProjectPath.
                if (!String.IsNullOrEmpty(directoryPath) && ExportFolderPath != directoryPath)
                    ExportFolderPath = directoryPath;

                control.FileDlgInitialDirectory = ExportFolderPath;
                control.FileDlgCaption = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "EXPORT_VARIABLES_TO");
                dialog.InitialDirectory = ExportFolderPath;
                dialog.Filter = FileFilter;
                dialog.FilterIndex = 1;
                dialog.DefaultExt = ".csv";
                dialog.FileName = "*.csv";
                dialog.DereferenceLinks = false;
                dialog.CheckFileExists = false;
                dialog.RestoreDirectory = true;
                if (System.Environment.OSVersion.Version.Major < 6)
                {
                    FileDialogPlaces.SetPlaces(dialog, @"c:\",
                        17,
                        6,
                        4,
                        20,
                        3
                        );
                }

                if (dialog.ShowDialogEx(control,
                    new Wpf32Window(System.Windows.Application.Current.MainWindow)) == DialogResult.OK)
                {
                    // Any text other than "Comma" maps to a tab; with "Tab" as the only entry the
                    // result is "\t".
                    Delimiter = control.GetDelimiter() == "Comma" ? "," : "\t";
                    File = control.FileDlgFileName;
                    directoryPath = Path.GetDirectoryName(File);
                    ExportFolderPath = directoryPath;
                    result = DialogResult.OK;
                }
                else
                {
                    // Cancel and failure both end here; File and Delimiter keep their earlier
                    // values and the caller gets Ignore, not Cancel.
                    IsFailed = control.IsFailed;
                    result = DialogResult.Ignore;
                }
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return result;
        }
    }

    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// The handle is read once here; WindowInteropHelper yields IntPtr.Zero if the window has
        /// no native handle yet.
        /// </summary>
        public Wpf32Window(System.Windows.Window wpfWindow)
        {
            Handle = new WindowInteropHelper(wpfWindow).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
