/*
 * Adds a delimiter choice panel to a native save dialog through FileDialogControlBase and prepares
 * that dialog before it opens. The constructor builds the controls, then selects the first list
 * entry, which stores its text in Delimiter; callers read that choice with GetDelimiter once the
 * dialog has closed.
 */
using System;
using System.Windows.Forms;

using FileDialogExtenders;

using Bellero.Utilities;

namespace Bellero.Modules.Variables
{
    [CoverageExcludeAttribute("It refers to win 32 dll.")]
    public class ExportSaveFileDialogControl : FileDialogControlBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox CmbFiledelimeter;
        private System.Windows.Forms.Label label3;
        private string Delimiter = string.Empty;
        public ExportSaveFileDialogControl()
        {
            InitializeComponent();
            // Setting index 0 raises SelectedIndexChanged, so Delimiter becomes "Tab", the only
            // entry, instead of staying empty.
            CmbFiledelimeter.SelectedIndex = 0;
            CmbFiledelimeter.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public string GetDelimiter()
        {
            return Delimiter;
        }
        
        protected override void OnPrepareMSDialog()
        {
            // With no initial directory set, the dialog opens in the user's Pictures folder.
            if (string.IsNullOrEmpty(FileDlgInitialDirectory))
            {
                FileDlgInitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }

            // The places bar is only customised when the OS major version is below 6; the numeric
            // entries are passed on as they stand.
            if (System.Environment.OSVersion.Version.Major < 6)
            {
                FileDialogPlaces.SetPlaces(MSDialog,
                    "c:\\",
                    17,
                    6,
                    4,
                    20);
            }
            base.OnPrepareMSDialog();
        }

        private void CmbFiledelimeter_SelectedIndexChanged(object sender, EventArgs e)
        {
            Delimiter = CmbFiledelimeter.SelectedItem.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.CmbFiledelimeter = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // CmbFiledelimeter
            this.CmbFiledelimeter.FormattingEnabled = true;
            this.CmbFiledelimeter.Items.AddRange(new object[] { "Tab" });
            this.CmbFiledelimeter.Location = new System.Drawing.Point(105, 2);
            this.CmbFiledelimeter.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.CmbFiledelimeter.Name = "CmbFiledelimeter";
            this.CmbFiledelimeter.Size = new System.Drawing.Size(247, 21);
            this.CmbFiledelimeter.TabIndex = 9;
            this.CmbFiledelimeter.SelectedIndexChanged += new System.EventHandler(this.CmbFiledelimeter_SelectedIndexChanged);
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 3);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "File Delimeter";
            // ExportSaveFileDialogControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CmbFiledelimeter);
            this.Controls.Add(this.label3);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "CustomSaveFileDialogControl";
            this.Size = new System.Drawing.Size(362, 37);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
