/*
 * Shows a Windows Forms open-file dialog, extended with a custom control, for picking a recipe
 * group file, and records the chosen file, its folder and the control's replace status. The
 * constructor builds a default folder from the Personal folder plus the ProjectLocation app
 * setting and creates it if it is missing. The static directoryPath and ExportFolderPath carry the
 * last chosen folder across instances, so a later dialog starts where the previous pick left off.
 * OpenDialog returns OK only when the user confirms; otherwise it returns None and leaves File and
 * Replace unchanged.
 */
using Bellero.Modules.Recipe.ExportImportDialog;
using Bellero.Utilities;
using FileDialogExtenders;
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace Bellero.Modules.Recipes.ExportImportDialog
{
    public class ImportRecipeGroupFileDialog
    {
        #region Constructor
        public ImportRecipeGroupFileDialog(string filter)
        {
            FileFilter = filter;

            // Resets the shared ExportFolderPath to the project folder on every construction;
            // OpenDialog switches it to directoryPath when a folder has been remembered.
            ExportFolderPath = ProjectPath;

            if (!Directory.Exists(ExportFolderPath))
                Directory.CreateDirectory(ExportFolderPath);

            _delimiter = "\t";
        }
        #endregion

        #region Fileds
        private string _delimiter;
        /// <summary>
        /// Static, so the last chosen folder is shared by all instances; it stays empty until a
        /// file is first picked.
        /// </summary>
        public static string directoryPath = string.Empty;
        private string _file;
        private bool _replace;
        public string FileFilter;
        #endregion

        #region Properties

        public static string ExportFolderPath { get; set; }


        /// <summary>
        /// The Personal folder path and the ProjectLocation setting are joined with no separator
        /// added. A missing setting concatenates as empty, leaving just the Personal folder.
        /// </summary>
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
            ConfigurationManager.AppSettings["ProjectLocation"];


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

        public bool Replace
        {

            get { return _replace; }
            set { _replace = value; }
        }
        #endregion

        #region Method

        [CoverageExcludeAttribute]
        public DialogResult OpenDialog(string fileCaption)
        {
            var result = System.Windows.Forms.DialogResult.None;


            using (var customOpenSaveDialogControl = new CustomOpenFileDialogControl())
            {
                using (var openFileDialog = new OpenFileDialog())
                {

                    // A folder remembered from an earlier pick overrides the default start folder.
                    if (!string.IsNullOrEmpty(directoryPath))
                    {
                        if (ExportFolderPath != directoryPath)
                        {
                            ExportFolderPath = directoryPath;
                        }
                    }

                    customOpenSaveDialogControl.FileDlgCaption = fileCaption;

                    openFileDialog.InitialDirectory = ExportFolderPath;
                    openFileDialog.Title = fileCaption;

                    openFileDialog.AddExtension = true;
                    // FilterIndex is 1-based, so 1 preselects the CSV entry of this filter string.
                    openFileDialog.Filter = "CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt| All Files (*.*) |*.*";
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.DefaultExt = "csv";
                    openFileDialog.FileName = string.Empty;
                    openFileDialog.DereferenceLinks = false;
                    // RestoreDirectory restores the process's current directory after the dialog
                    // closes.
                    openFileDialog.RestoreDirectory = true;



                    // A major version below 6 means Windows XP or earlier, where the places bar is
                    // customised.
                    if (Environment.OSVersion.Version.Major < 6)
                    {
                        //XP
                        openFileDialog.SetPlaces(@"c:\", Places.MyComputer, Places.Favorites, Places.Printers, Places.Fonts, Places.ControlPanel);
                    }

                    if (openFileDialog.ShowDialogEx(customOpenSaveDialogControl, new Wpf32Window(System.Windows.Application.Current.MainWindow)) == System.Windows.Forms.DialogResult.OK)
                    {
                        Delimiter = "";
                        // The file name is read from the custom control, not from the
                        // OpenFileDialog, and its folder becomes the shared start folder.
                        File = customOpenSaveDialogControl.FileDlgFileName;
                        directoryPath = Path.GetDirectoryName(File);
                        ExportFolderPath = directoryPath;
                        Replace = customOpenSaveDialogControl.GetFileReplaceStatus();
                        result = System.Windows.Forms.DialogResult.OK;
                    }
                }
            }

            // Forces a garbage collection and waits for finalizers after both dialog objects have
            // been disposed.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return result;
        }

        #endregion
    }
}
