/*
 * Lets the user choose a file to import users from, through a WinForms open dialog extended with
 * ImportOpenFileDialogControl and owned by the WPF main window. It keeps its own static
 * DirectoryPath and ExportFolderPath, separate from the export dialog's. The constructor resets
 * ExportFolderPath to ProjectPath and creates it if absent. ShowDialog then switches to the folder
 * of the last successful pick. The result is OK only when the chosen path exists on disk;
 * cancelling or naming a missing file returns Ignore.
 */
namespace Bellero.Modules.UserManagement.FileDialog
{
    #region

    using System;
    using System.Configuration;
    using System.IO;
    using System.Windows;
    using System.Windows.Forms;

    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Localization = Bellero.Infrastructure.Constants.Localization;
    using Bellero.Logging;
    using Bellero.Utilities;

    using Caliburn.Micro;

    using FileDialogExtenders;

    using WPFLocalizeExtension.Extensions;

    #endregion

    [CoverageExcludeAttribute]
    public class ImportUserFileDialog : IImportUserFileDialog
    {
        #region Fields

        public static string DirectoryPath = string.Empty;

        /// <summary>
        /// A missing ProjectLocation setting concatenates as empty, leaving only the Personal
        /// folder.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                                           + ConfigurationManager.AppSettings["ProjectLocation"];
        #endregion

        public string FileFilter;

        #region Constructors and Destructors

        public ImportUserFileDialog(string filter)
        {
            FileFilter = filter;
            ExportFolderPath = ProjectPath;

            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }
        }

        #endregion

        #region Public Properties
        public static string ExportFolderPath { get; set; }

        public string File { get; set; }

        #endregion

        public DialogResult ShowDialog()
        {
            var dlgResult = DialogResult.Ignore;
            var cntrl = new ImportOpenFileDialogControl();
            var dlg = new OpenFileDialog();

            try
            {
                if (!string.IsNullOrEmpty(DirectoryPath) && ExportFolderPath != DirectoryPath)
                {
                    ExportFolderPath = DirectoryPath;
                }

                cntrl.FileDlgInitialDirectory = ExportFolderPath;
                cntrl.FileDlgCaption = LocExtension.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly +
                    "IMPORT_ALL_USERS");
                dlg.InitialDirectory = ExportFolderPath;
                dlg.Filter = this.FileFilter;
                dlg.FilterIndex = 1;
                dlg.DefaultExt = ".bin";
                dlg.FileName = "*.bin";
                dlg.DereferenceLinks = false;
                // With existence checking off, the dialog accepts a typed name that does not
                // exist, so the File.Exists test below decides the result.
                dlg.CheckFileExists = false;
                dlg.RestoreDirectory = true;

                if (Environment.OSVersion.Version.Major < 6)
                {
                    dlg.SetPlaces(new object[] { "c:\\", (int)Places.MyComputer, (int)Places.Favorites, (int)Places.Printers, (int)Places.Fonts, (int)Places.ControlPanel });
                }

                if (dlg.ShowDialogEx(cntrl, new Wpf32Window(System.Windows.Application.Current.MainWindow)) == DialogResult.OK)
                {
                    this.File = cntrl.FileDlgFileName;
                    // The folder is remembered even when the file turns out not to exist.
                    DirectoryPath = Path.GetDirectoryName(this.File);
                    ExportFolderPath = DirectoryPath;

                    if (System.IO.File.Exists(this.File))
                    {
                        dlgResult = DialogResult.OK;
                    }
                }

                // Runs inside the try, so the collection and the finalizer wait happen before the
                // control is disposed in finally.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return dlgResult;
            }
          
            finally
            {
                cntrl.Dispose();
            }
        }
    }
}
