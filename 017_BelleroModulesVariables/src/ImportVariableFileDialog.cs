/*
 * Shows an open dialog extended with the replace-or-add panel and, on OK, exposes the chosen file
 * path and the Replace choice. As in the export dialog, the last folder is kept in static fields
 * shared by all instances, but these belong to this class, so import and export remember folders
 * separately. Delimiter is fixed to tab by the constructor and ShowDialog never changes it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;

using Microsoft.Practices.Unity;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Infrastructure.Helpers;
using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;
using Bellero.Modules.Variables;
using System.Configuration;
using Bellero.Utilities;

namespace Bellero.Modules.Variables
{
    public class ImportVariableFileDialog
    {
        public string FileFilter = string.Empty;
        /// <summary>
        /// Written only after a successful pick, and then used in place of the project path by
        /// later ShowDialog calls.
        /// </summary>
        public static string directoryPath = string.Empty;
        public static string ExportFolderPath { get; set; }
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

        private bool _replace;
        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }

        public ImportVariableFileDialog(string filter)
        {
            FileFilter = filter;
            // Each construction resets the shared start folder to the project path and creates
            // that directory if needed.
            ExportFolderPath = ProjectPath;
            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }
            // Without this line Delimiter would be null, since nothing else here assigns it.
            _delimiter = "\t";
        }

        [CoverageExclude]
        public DialogResult ShowDialog()
        {
            DialogResult result = DialogResult.None;
            using (ImportOpenFileDialogControl control = new ImportOpenFileDialogControl())
            {
                OpenFileDialog dialog = new OpenFileDialog();
                if (!String.IsNullOrEmpty(directoryPath) && ExportFolderPath != directoryPath)
                    ExportFolderPath = directoryPath;
                control.FileDlgInitialDirectory = ExportFolderPath;
                control.FileDlgCaption = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "IMPORT_ALL_VARIABLES");
                dialog.InitialDirectory = ExportFolderPath;
                dialog.Filter = FileFilter;
                dialog.FilterIndex = 1;
                dialog.DefaultExt = ".csv";
                dialog.FileName = "*.csv";
                dialog.DereferenceLinks = false;
                // The dialog accepts a file name that does not exist, so the caller has to handle
                // a missing file.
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
                    // Replace is true unless the user chose the add option, since the replace
                    // button starts checked.
                    Replace = control.Replace;
                    File = control.FileDlgFileName;
                    directoryPath = Path.GetDirectoryName(File);
                    ExportFolderPath = directoryPath;
                    result = DialogResult.OK;
                }
                else
                {
                    // On cancel, File and Replace keep the values from any earlier call.
                    result = DialogResult.Ignore;
                }
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return result;
        }
    }
}
