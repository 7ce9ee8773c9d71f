using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using FileDialogExtenders;
using MessageBox = System.Windows.MessageBox;
using WPFLocalizeExtension.Extensions;
using Microsoft.Practices.Unity;
using System;

namespace Bellero.Modules.LanguageTable
{
    /// <summary>
    /// Implements the UI interaction for LanguageTable Import.
    /// </summary>
    public class ImportLanguageFileDialog
    {
        #region Private Fields
        /// <summary>
        /// Shared by all instances, so the folder last imported from is offered again by later
        /// dialogs.
        /// </summary>
        public static string DirectoryPath = string.Empty;
        public static string ProjectPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConfigurationManager.AppSettings["ProjectLocation"];

        private string _delimiter;
        private string _file;
        private bool _replace;
        #endregion

        #region Public Properties
        public ImportLanguageFileDialog()
        {
            // Each new dialog starts from the project folder and creates it if absent; OpenDialog
            // swaps in DirectoryPath when one is remembered.
            ImportFolderPath = ProjectPath;
            if (!Directory.Exists(ImportFolderPath))
            {
                Directory.CreateDirectory(ImportFolderPath);
            }
        }

        /// <summary>
        /// Gets or sets the Delimiter used for data.
        /// </summary>
        /// <value>
        /// The delimiter.
        /// </value>
        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        /// <summary>
        /// Gets or sets the File to be imported.
        /// </summary>
        /// <value>
        /// The file.
        /// </value>
        public string File
        {
            get { return _file; }
            set { _file = value; }
        }

        public static string ImportFolderPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to replace existing when importing
        /// this is set from UI based on user input
        /// </summary>
        /// <value>
        /// <c>true</c> if replace; otherwise, <c>false</c>.
        /// </value>
        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }
        #endregion

        /// <summary>
        /// Opens Dialog where exists two extra controls where user can select
        /// how to import data.
        /// </summary>
        /// <returns></returns>
        [CoverageExcludeAttribute]
        public DialogResult OpenDialog()
        {
            var res = DialogResult.Ignore;
            using (CustomOpenFileDialogControl cofd = new CustomOpenFileDialogControl())
            {
                var ofd = new OpenFileDialog();
                if (!string.IsNullOrEmpty(DirectoryPath) && ImportFolderPath != DirectoryPath)
                {
                    ImportFolderPath = DirectoryPath;
                }

                cofd.FileDlgCaption = LocExtension.GetLocalizedValue<string>(
                    Bellero.Infrastructure.Constants.Localization.LanguageLocalizationAssembly + "TXT_IMPORT_TITLE", null, null);
                ofd.InitialDirectory = ImportFolderPath;
                ofd.AddExtension = true;
                ofd.Filter = "CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt| All Files (*.*) |*.*";
                // FilterIndex is one-based, so 1 preselects the CSV entry.
                ofd.FilterIndex = 1;
                ofd.DefaultExt = "csv";
                ofd.FileName = string.Empty;
                // Picking a shortcut returns the path of its target rather than the shortcut file
                // itself.
                ofd.DereferenceLinks = true;
                ofd.RestoreDirectory = true;
                if (Environment.OSVersion.Version.Major < 6)
                {
                    FileDialogPlaces.SetPlaces(ofd, "c:\\", 17, 6, 4, 20, 3);
                }

                if (ofd.ShowDialogEx(cofd, new Wpf32Window(System.Windows.Application.Current.MainWindow)) == DialogResult.OK)
                {                    
                    // This dialog offers no delimiter choice, so the value is always left empty
                    // here.
                    Delimiter = "";
                    File = cofd.FileDlgFileName;
                    // Kept in the shared static so the next dialog, import or not, of this class
                    // opens in this folder.
                    DirectoryPath = Path.GetDirectoryName(File);
                    ImportFolderPath = DirectoryPath;
                    // Read only after OK; on cancel Replace keeps its earlier value.
                    Replace = cofd.GetFileReplaceStatus();
                    res = DialogResult.OK;
                }
                else
                {
                    res = DialogResult.Ignore;
                }
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return res;
        }
    }
}
