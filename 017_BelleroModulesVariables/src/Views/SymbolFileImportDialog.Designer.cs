using System.Windows.Forms;
using System;

namespace Bellero.Modules.Variables.Views
{
    partial class SymbolFileImportDialog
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.CmbEquipmentName = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = false;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 30);
            this.label2.TabIndex = 1;
            this.label2.Text = "Equipment Name:";
            // 
            // CmbEquipmentName
            // 
            this.CmbEquipmentName.FormattingEnabled = true;
            this.CmbEquipmentName.Enabled = false;
            this.CmbEquipmentName.Items.AddRange(new object[] { "Tab", "Comma" });
            this.CmbEquipmentName.Location = new System.Drawing.Point(100, 0);
            this.CmbEquipmentName.Name = "CmbEquipmentName";
            this.CmbEquipmentName.Size = new System.Drawing.Size(326, 24);
            this.CmbEquipmentName.TabIndex = 11;
            this.CmbEquipmentName.SelectedIndexChanged +=new System.EventHandler(this.EquipmentName_SelectionChanged);
            // 
            // SymbolFileImportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CmbEquipmentName);
            this.Controls.Add(this.label2);
            this.Name = "SymbolFileImportDialog";
            this.Size = new System.Drawing.Size(526, 69);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox CmbEquipmentName;
    }
}
