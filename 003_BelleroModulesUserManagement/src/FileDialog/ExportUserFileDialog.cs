/*
 * Wraps a WinForms save dialog, extended with a custom control and owned by the WPF main window,
 * so the user can pick a target file for exporting users. The constructor fixes the filter, resets
 * the static ExportFolderPath to ProjectPath and creates that folder if needed. ShowDialog then
 * prefers the static DirectoryPath from the last successful pick, so the chosen folder carries
 * across instances for the life of the process. After OK, File holds the path and the result is
 * OK. Otherwise the result is Ignore and IsFailed is copied from the control.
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
    using Bellero.Infrastructure.Dialogs;
    using Bellero.Logging;
    using Bellero.Utilities;

    using Caliburn.Micro;

    using FileDialogExtenders;

    using WPFLocalizeExtension.Extensions;

    #endregion

    [CoverageExcludeAttribute]
    public class ExportUserFileDialog : IExportUserFileDialog, IExportDialog
    {
        #region Fields

        public static string DirectoryPath = string.Empty;

        /// <summary>
        /// The two parts are joined without a separator. A missing ProjectLocation setting is null,
        /// which concatenates as empty and leaves just the Personal folder.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                                           + ConfigurationManager.AppSettings["ProjectLocation"];
        #endregion

        public string FileFilter;

        #region Constructors and Destructors

        public ExportUserFileDialog(string filter)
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

        public bool IsFailed { get; set; }

        #endregion

        #region Public Methods and Operators

        public DialogResult ShowDialog()
        {
            // Ignore is returned whenever the dialog ends without OK.
            var dlgResult = DialogResult.Ignore;
            var cntrl = new ExportUserFileDialogControl();
            var dlg = new SaveFileDialog();

            try

            {
                if (!string.IsNullOrEmpty(DirectoryPath) && ExportFolderPath != DirectoryPath)
                {
                    ExportFolderPath = DirectoryPath;
                }

                cntrl.FileDlgInitialDirectory = ExportFolderPath;
                cntrl.FileDlgCaption = LocExtension.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "EXPORT_USERS_TO");
                dlg.InitialDirectory = ExportFolderPath;
                dlg.Filter = this.FileFilter;
                dlg.FilterIndex = 1;
                dlg.DefaultExt = ".bin";
                dlg.FileName = "*.bin";
                dlg.DereferenceLinks = false;
                dlg.CheckFileExists = false;
                dlg.RestoreDirectory = true;

                // Major version 6 is Windows Vista, so only older systems get the custom places
                // list.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    dlg.SetPlaces(new object[] { "c:\\", (int)Places.MyComputer, (int)Places.Favorites, (int)Places.Printers, (int)Places.Fonts, (int)Places.ControlPanel });
                }

                if (dlg.ShowDialogEx(cntrl, new Wpf32Window(System.Windows.Application.Current.MainWindow)) == DialogResult.OK)
                {
                    // The file name is read from the custom control, not from dlg.FileName.
                    this.File = cntrl.FileDlgFileName;
                    DirectoryPath = Path.GetDirectoryName(this.File);
                    ExportFolderPath = DirectoryPath;
                    dlgResult = DialogResult.OK;
                }
                else
                {
                    this.IsFailed = cntrl.IsFailed;
                }
            }
          
            finally
            {
                cntrl.Dispose();
            }
            // Runs after the control is disposed, forcing a collection and waiting for finalizers
            // before returning.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return dlgResult;
        }
        #endregion
    }
}
