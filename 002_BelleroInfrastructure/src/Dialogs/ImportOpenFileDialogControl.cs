/*
 * Holds the import mode picked in the open-file dialog's extra panel. Replace is true when the
 * replace radio button is checked and false when the add button is. The import dialog reads
 * Replace after the user confirms.
 */
using System;
using System.Windows.Forms;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;
using static Bellero.Infrastructure.Constants.Localization;
using Environment = System.Environment;
using IContainerExtension = Microsoft.Practices.Unity.IUnityContainer;

namespace Bellero.Infrastructure.Dialogs
{
    [CoverageExclude("It has Win32 dll")]
    public partial class ImportOpenFileDialogControl : FileDialogControlBase
    {
        #region field

        private bool _replace;

        #endregion field

        public ImportOpenFileDialogControl()
        {
            InitializeComponent();
            // The designer checks the replace button before its handler is attached, so no event
            // sets Replace at start; this line copies that default.
            Replace = radioBtnRepalceWithExistingVariables.Checked;
        }

        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }

        public bool GetFileReplaceStatus()
        {
            return Replace;
        }

        /// <summary>
        /// CheckedChanged also fires when a button is unchecked, so the Checked test lets only the
        /// newly selected button set Replace.
        /// </summary>
        private void radioBtnAddToExistingVariable_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnAddToExistingVariable.Checked)
                Replace = false;
        }

        private void radioBtnRepalceWithExistingVariables_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnRepalceWithExistingVariables.Checked)
                Replace = true;
        }
    }
}
