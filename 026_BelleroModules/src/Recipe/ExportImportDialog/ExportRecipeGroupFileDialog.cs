/*
 * Adds a delimiter panel to the recipe group export save dialog, with a Tab/Comma combo whose
 * selected text GetDelimiter reports. The constructor selects the first entry after
 * InitializeComponent has wired the change handler, so the delimiter starts as "Tab" rather than
 * empty. OnPrepareMSDialog sets the initial directory and places bar before the base preparation
 * runs.
 */
using System;
using System.Windows.Forms;
using FileDialogExtenders;
using Bellero.Utilities;

namespace Bellero.Modules.Recipe.ExportImportDialog
{
    [CoverageExclude]
    public class ExportRecipeGroupFileDialog : FileDialogControlBase
    {
        #region Local Variables

        private string delimiter = string.Empty;

        #endregion Local Variables
        #region Constructor

        public ExportRecipeGroupFileDialog()
        {
            InitializeComponent();
            // Moving from no selection to index 0 raises SelectedIndexChanged, which stores "Tab"
            // as the starting delimiter.
            cmbFieldDelimiter.SelectedIndex = 0;
            // DropDownList blocks typed text, so the user can choose only the two listed entries.
            cmbFieldDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        #endregion Constructor

        #region Methods

        public string GetDelimiter()
        {
            return delimiter;
        }

        protected override void OnPrepareMSDialog()
        {
            // Sets the Pictures folder as the initial directory at prepare time, unless the caller
            // set a directory earlier.
            if (string.IsNullOrEmpty(FileDlgInitialDirectory))
                FileDlgInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            // The places bar is customized only on OS major versions below 6.
            if (Environment.OSVersion.Version.Major < 6)
                FileDialogPlaces.SetPlaces(MSDialog, new object[] { "c:\\", 17, 6, 4, 20 });
            base.OnPrepareMSDialog();
        }

        private void cmbFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the item's display text ("Tab" or "Comma"); mapping that text to an actual
            // character is left to whoever reads GetDelimiter.
            delimiter = cmbFieldDelimiter.SelectedItem.ToString();
        }

        #endregion Methods
        #region Components

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ComboBox cmbFieldDelimiter;
        private System.Windows.Forms.Label lblFieldDelimiter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cmbFieldDelimiter = new System.Windows.Forms.ComboBox();
            this.lblFieldDelimiter = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // cmbFieldDelimiter
            //
            this.cmbFieldDelimiter.FormattingEnabled = true;
            this.cmbFieldDelimiter.Items.AddRange(new object[] {
            "Tab",
            "Comma"});
            this.cmbFieldDelimiter.Location = new System.Drawing.Point(105, 2);
            this.cmbFieldDelimiter.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cmbFieldDelimiter.Name = "cmbFieldDelimiter";
            this.cmbFieldDelimiter.Size = new System.Drawing.Size(247, 21);
            this.cmbFieldDelimiter.TabIndex = 9;
            this.cmbFieldDelimiter.SelectedIndexChanged += new System.EventHandler(this.cmbFieldDelimiter_SelectedIndexChanged);
            //
            // lblFieldDelimiter
            //
            this.lblFieldDelimiter.AutoSize = true;
            this.lblFieldDelimiter.Location = new System.Drawing.Point(8, 3);
            this.lblFieldDelimiter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblFieldDelimiter.Name = "lblFieldDelimiter";
            this.lblFieldDelimiter.Size = new System.Drawing.Size(70, 13);
            this.lblFieldDelimiter.TabIndex = 8;
            this.lblFieldDelimiter.Text = "File Delimiter";
            //
            // ExportRecipeGroupFileDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbFieldDelimiter);
            this.Controls.Add(this.lblFieldDelimiter);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "ExportRecipeGroupFileDialog";
            this.Size = new System.Drawing.Size(362, 37);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
