using System;
using System.Windows.Forms;
using Bellero.Utilities;
using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;
using static Bellero.Infrastructure.Constants.Localization;
using Environment = System.Environment;

namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// ExportSaveFileDialogControl class implementation. 
    /// </summary>
    [CoverageExclude("It refers to win 32 dll.")]
    public partial class ExportSaveFileDialogControl : FileDialogControlBase
    {
        #region field

        /// <summary>
        /// Delimiter (Either comma or tab)
        /// </summary>
        private string Delimiter = string.Empty;

        #endregion field

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportSaveFileDialogControl"/> class.
        /// </summary>
        public ExportSaveFileDialogControl()
        {
            InitializeComponent();
            // Selecting index 0 raises SelectedIndexChanged, which fills Delimiter before the
            // dialog is shown. Without it GetDelimiter would return an empty string.
            CmbFiledelimeter.SelectedIndex = 0;
            //add dropdown style as a workaround for displaying finalised value in combo box.
            CmbFiledelimeter.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        #endregion constructor

        #region Method

        /// <summary>
        /// GetDelimiter method implementation.
        /// </summary>
        /// <returns>Delimiter type.</returns>
        public string GetDelimiter()
        {
            // This returns the combo item text, for example "Tab", not the character. The caller
            // maps it to the real delimiter.
            return Delimiter;
        }

        /// <summary>
        /// This method will set properties to default for Open file dialog.
        /// </summary>
        protected override void OnPrepareMSDialog()
        {
            // This runs when the native dialog is prepared; the Pictures folder is used only when
            // the caller set no FileDlgInitialDirectory. It is set before the base call so
            // the base sees it.
            if (string.IsNullOrEmpty(FileDlgInitialDirectory))
                FileDlgInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (Environment.OSVersion.Version.Major < 6)
                FileDialogPlaces.SetPlaces(MSDialog, "c:\\", 17, 6, 4, 20);

            base.OnPrepareMSDialog();
        }

        #endregion Method

        #region event

        /// <summary>
        /// File delimiter combo box selected index changed event subscriber.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">CmbFiledelimeter_SelectedIndexChanged event argument</param>
        private void CmbFiledelimeter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is assumed non-null here. The list style keeps a selection once index 0
            // is set.
            Delimiter = CmbFiledelimeter.SelectedItem.ToString();
        }

        #endregion event
    }    
}
