/*
 * Lets the user pick the target file for a recipe group export. It shows a save dialog with an
 * ExportRecipeGroupFileDialog panel attached, where the user chooses the field delimiter. The
 * constructor points ExportFolderPath at the project folder and creates that folder if it is
 * missing. ShowDialog prefers the folder of the last confirmed export, which is held in the static
 * directoryPath and shared by all instances, then builds the dialog through GetSaveFileDialog. On
 * OK it fills Delimiter, File, FileExtension and FileName from the chosen path. On cancel it
 * copies the panel's IsFailed and returns Ignore; on an exception it sets IsFailed itself and also
 * returns Ignore.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using FileDialogExtenders;
using Microsoft.Practices.Unity;
using WpfApplication = System.Windows.Application;
using Bellero.Utilities;

namespace Bellero.Modules.Recipe.ExportImportDialog
{
    /// <summary>
    /// Define properties for export recipe group
    /// </summary>
    [CoverageExclude]
    public class ExportRecipeGroup : IExportDialog
    {
        #region Variables

        private string _delimiter;
        private string _file;
        private string _fileName;
        private int _groupID;
        private string _groupName;
        private string fileExtension;
        /// <summary>
        /// Filter pairs of display text and pattern; FilterIndex 1 in GetSaveFileDialog selects the
        /// CSV entry, and 2 would select the text entry.
        /// </summary>
        public string FileFilter = "CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";
        public static string ExportFolderPath { get; set; }
        /// <summary>
        /// Stays empty until a dialog is confirmed with OK, then holds that file's folder for every
        /// later instance in the process.
        /// </summary>
        public static string directoryPath = string.Empty;
        /// <summary>
        /// Built once per process from the user's Personal folder followed by the ProjectLocation
        /// app setting, joined by plain concatenation with no separator added.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConfigurationManager.AppSettings["ProjectLocation"];

        #endregion Variables

        #region Constructor

        public ExportRecipeGroup(int groupID, string groupName)
        {
            _groupID = groupID;
            _groupName = groupName;
            // Every new instance resets the folder to the project path; ShowDialog then switches
            // to directoryPath if an earlier export set it.
            ExportFolderPath = ProjectPath;
            if (!Directory.Exists(ExportFolderPath))
            {
                Directory.CreateDirectory(ExportFolderPath);
            }
        }

        #endregion Constructor

        #region Properties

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

        public string FileExtension
        {
            get { return fileExtension; }
            set { fileExtension = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public bool IsFailed { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Capture the filepath for export file
        /// </summary>
        /// <returns>dialog result</returns>
        [CoverageExclude]
        public DialogResult ShowDialog()
        {
            try
            {
                DialogResult result = DialogResult.None;

                using (var customFileDlg = new ExportRecipeGroupFileDialog())
                {
                    // For example, after an export was confirmed into some other folder, the next
                    // instance opens in that folder instead of the project folder.
                    if (!string.IsNullOrEmpty(directoryPath) && ExportFolderPath != directoryPath)
                    {
                        ExportFolderPath = directoryPath;
                    }
                    customFileDlg.FileDlgInitialDirectory = ExportFolderPath;
                    var container = ResourceHelper.GetResource("IocContainer") as Microsoft.Practices.Unity.IUnityContainer;
                    var localizationFactory = container?.Resolve<ILocalizationFactory>();
                    // If the container or factory cannot be resolved, the null-conditional calls
                    // leave this caption null rather than throwing.
                    string EXPORT_RECIPEGROUP = localizationFactory?.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_RECIPEGROUP_EXPORT");
                    customFileDlg.FileDlgCaption = EXPORT_RECIPEGROUP;
                    var sfd = GetSaveFileDialog();

                    sfd.Title = EXPORT_RECIPEGROUP;
                    // The places bar is customized only on OS major versions below 6; newer
                    // systems skip this step.
                    if (Environment.OSVersion.Version.Major < 6)
                        FileDialogPlaces.SetPlaces(sfd, new object[] { "c:\\", 17, 6, 4, 20, 3 });

                    // Wpf32Window wraps the WPF main window's handle so that window owns the
                    // dialog while it is shown.
                    if (sfd.ShowDialogEx(customFileDlg, new Wpf32Window(WpfApplication.Current.MainWindow)) ==
                    DialogResult.OK)
                    {
                        // The panel's delimiter is its combo text, "Tab" or "Comma", not the
                        // delimiter character itself.
                        Delimiter = customFileDlg.GetDelimiter();
                        File = customFileDlg.FileDlgFileName;
                        // For a chosen file named 00042_Mixing.csv, FileExtension becomes ".csv"
                        // and FileName becomes "00042_Mixing".
                        directoryPath = Path.GetDirectoryName(File);
                        ExportFolderPath = directoryPath;
                        FileExtension = Path.GetExtension(File);
                        FileName = Path.GetFileNameWithoutExtension(File);
                        result = DialogResult.OK;
                    }
                    else
                    {
                        // Cancel and failure both return Ignore, so a caller can tell them apart
                        // only through IsFailed.
                        IsFailed = customFileDlg.IsFailed;
                        result = DialogResult.Ignore;
                    }
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
                return result;
            }
            catch
            {
                // Any exception, whether from resolving services or from the dialog, is reported
                // as a failed Ignore result instead of propagating.
                IsFailed = true;
                return DialogResult.Ignore;
            }
        }

        /// <summary>
        /// Get the file name for the export group file
        /// </summary>
        /// <returns>filename</returns>
        [CoverageExclude]
        private SaveFileDialog GetSaveFileDialog()
        {
            SaveFileDialog dialog;
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = ExportFolderPath;
                saveFileDialog.Filter = FileFilter;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.DefaultExt = ".csv";
                // Pads the group ID to five digits, so ID 42 with name Mixing proposes the file
                // name 00042_Mixing.
                var groupId = string.Format(CultureInfo.InvariantCulture, "{0:00000}", this._groupID);
                saveFileDialog.FileName = groupId + "_" + _groupName;
                saveFileDialog.DereferenceLinks = false;
                // CheckFileExists false allows a new name to be entered, and OverwritePrompt false
                // below means choosing an existing file asks for no confirmation.
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.OverwritePrompt = false;
                dialog = saveFileDialog;
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            return dialog;
        }

        #endregion Methods
    }
}
