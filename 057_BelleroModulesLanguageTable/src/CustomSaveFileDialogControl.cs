/*
 * Provides the WinForms panel shown inside the language-table export dialog. Its only input is a
 * field-delimiter combo box holding "Tab" and "Comma". The selected text is kept in Delimiter, and
 * ExportLanguageFileDialog reads it with GetDelimiter and maps "Comma" to a comma and everything
 * else to a tab.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security;
using System.Windows;
using System.Windows.Forms;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Utilities;
using FileDialogExtenders;
using WPFLocalizeExtension.Extensions;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using MessageBox = System.Windows.Forms.MessageBox;
using TextBox = System.Windows.Forms.TextBox;

namespace Bellero.Modules.LanguageTable
{
    #region Custom Save File Dialog Control

    [CoverageExcludeAttribute]
    public class CustomSaveFileDialogControl : FileDialogControlBase
    {
        private System.ComponentModel.IContainer components;
        private ComboBox CmbFiledelimeter;
        private Label label3;


        /// <summary>
        /// This holds the combo box's item text, not the delimiter character itself.
        /// </summary>
        private String Delimiter = string.Empty;

        public CustomSaveFileDialogControl()
        {
            InitializeComponent();
            // InitializeComponent has already attached the SelectedIndexChanged handler, so
            // selecting index 0 here sets Delimiter to "Tab" straight away. Without this line,
            // GetDelimiter would return an empty string until the user picks an item.
            CmbFiledelimeter.SelectedIndex = 0;
            // DropDownList prevents typed text, so SelectedItem is always one of the two listed
            // items.
            CmbFiledelimeter.DropDownStyle = ComboBoxStyle.DropDownList;
        }


        public string GetDelimiter()
        {
            return Delimiter;
        }


        protected override void OnPrepareMSDialog()
        {
            // Setting up the initial desires after setting up the ms-dialog-members initially
            if (string.IsNullOrEmpty(FileDlgInitialDirectory))
            {
                // When no starting folder has been given, the dialog opens in the user's Pictures
                // folder.
                FileDlgInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }

            // Make special places work for XP
            if (Environment.OSVersion.Version.Major < 6)
            {
                FileDialogPlaces.SetPlaces(MSDialog, "c:\\", 17, 6, 4, 20);
            }

            // call the base / parent's method at last, because this one also resets potentially controls after the
            // original OnPrepareMSDialog method. For example, it resets the IsFolderPicker member
            base.OnPrepareMSDialog();
        }

        private void CmbFiledelimeter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is the literal item text, so Delimiter becomes either "Tab" or "Comma".
            Delimiter = CmbFiledelimeter.SelectedItem.ToString();
        }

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
            CmbFiledelimeter = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // CmbFiledelimeter
            // 
            CmbFiledelimeter.FormattingEnabled = true;
            CmbFiledelimeter.Items.AddRange(new object[] {
            "Tab",
            "Comma"});
            CmbFiledelimeter.Location = new System.Drawing.Point(140, 3);
            CmbFiledelimeter.Name = "CmbFiledelimeter";
            CmbFiledelimeter.Size = new System.Drawing.Size(328, 24);
            CmbFiledelimeter.TabIndex = 9;
            CmbFiledelimeter.SelectedIndexChanged += new System.EventHandler(CmbFiledelimeter_SelectedIndexChanged);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(11, 4);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(101, 17);
            label3.TabIndex = 8;
            label3.Text = "Field Delimiter:";
            // 
            // CustomSaveFileDialogControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(CmbFiledelimeter);
            Controls.Add(label3);
            Name = "CustomSaveFileDialogControl";
            Size = new System.Drawing.Size(483, 45);
            ResumeLayout(false);
            PerformLayout();

        }
    }

    #endregion
}
