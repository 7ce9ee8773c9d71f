namespace Bellero.Infrastructure.Dialogs
{
    partial class ExportSaveFileDialogControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.CmbFiledelimeter = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CmbFiledelimeter
            // 
            this.CmbFiledelimeter.FormattingEnabled = true;
            this.CmbFiledelimeter.Items.AddRange(new object[] {
            "Tab"});
            this.CmbFiledelimeter.Location = new System.Drawing.Point(105, 2);
            this.CmbFiledelimeter.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.CmbFiledelimeter.Name = "CmbFiledelimeter";
            this.CmbFiledelimeter.Size = new System.Drawing.Size(247, 21);
            this.CmbFiledelimeter.TabIndex = 9;
            this.CmbFiledelimeter.SelectedIndexChanged += new System.EventHandler(this.CmbFiledelimeter_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 3);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "File Delimeter";
            // 
            // ExportSaveFileDialogControl
            // 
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

        #endregion

        private System.Windows.Forms.ComboBox CmbFiledelimeter;
        private System.Windows.Forms.Label label3;
    }
}
