/*
 * Shows a save-file dialog for exporting the language table, with CustomSaveFileDialogControl
 * attached, and exposes the chosen file, the delimiter and a failure flag. DirectoryPath and
 * ExportFolderPath are static, so the last folder chosen is shared by every instance and reused
 * the next time a dialog opens.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Utilities;
using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;

namespace Bellero.Modules.LanguageTable
{
    public class ExportLanguageFileDialog : IExportDialog
    {
        public static string DirectoryPath = string.Empty;

        /// <summary>
        /// This is built once, when the type is first used, by plain string concatenation rather
        /// than Path.Combine, so any separator must come from the "ProjectLocation" setting. If the
        /// setting is missing, the value is just the Personal folder.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                           ConfigurationManager.AppSettings["ProjectLocation"];

        public string FileFilter = null;

        private string _delimiter;

        private string _file;

        public ExportLanguageFileDialog(string filter)
        {
            FileFilter = filter;
            // Each new instance resets the folder to ProjectPath and creates that folder if
            // needed. ShowDialog then switches to the remembered DirectoryPath when one exists.
            ExportFolderPath = ProjectPath;
            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }
        }

        public static string ExportFolderPath { get; set; }

        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        public string File
        {
            get { return _file; }
            set { _file = value; }
        }

        public bool IsFailed { get; set; }

        [CoverageExcludeAttribute]
        public DialogResult ShowDialog()
        {
            // A cancelled dialog reports Ignore, never Cancel, so callers should test only for OK.
            var res = DialogResult.Ignore;
            using (CustomSaveFileDialogControl csfd = new CustomSaveFileDialogControl())
            {
                var sfd = new SaveFileDialog();
                if (!string.IsNullOrEmpty(DirectoryPath) && ExportFolderPath != DirectoryPath)
                {
                    ExportFolderPath = DirectoryPath;
                }

                csfd.FileDlgInitialDirectory = ExportFolderPath;
                csfd.FileDlgCaption = LocExtension.GetLocalizedValue<string>(
                    Bellero.Infrastructure.Constants.Localization.LanguageLocalizationAssembly + "TXT_EXPORT_TITLE", null, null);

                sfd.InitialDirectory = ExportFolderPath;
                sfd.Filter = FileFilter;
                sfd.FilterIndex = 1;
                sfd.DefaultExt = ".csv";
                sfd.FileName = "Select File";
                sfd.DereferenceLinks = false;
                sfd.CheckFileExists = false;
                sfd.RestoreDirectory = true;
                if (Environment.OSVersion.Version.Major < 6)
                {
                    FileDialogPlaces.SetPlaces(sfd, "c:\\", 17, 6, 4, 20, 3);
                }

                // The custom control and an owner wrapping the WPF main window's handle are passed
                // along, so the dialog is owned by the main window.
                if (sfd.ShowDialogEx(csfd, new Wpf32Window(System.Windows.Application.Current.MainWindow)) == DialogResult.OK)
                {
                    // "Comma" gives ","; "Tab" gives a tab character.
                    Delimiter = csfd.GetDelimiter() == "Comma" ? "," : "\t";
                    // The file name is read from the custom control, not from sfd.FileName.
                    File = csfd.FileDlgFileName;
                    DirectoryPath = Path.GetDirectoryName(File);
                    ExportFolderPath = DirectoryPath;
                    res = DialogResult.OK;
                }
                else
                {
                    // On any result other than OK, the control's failure flag is copied so that
                    // callers can tell a failure apart from a plain cancel.
                    IsFailed = csfd.IsFailed;
                    res = DialogResult.Ignore;
                }
            }

            // After the control has been disposed, this forces a full collection and waits for
            // pending finalizers before returning.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return res;
        }
    }
}
