namespace LinkCreationUI
{
   partial class FakeLinkCreationDialog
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
            if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

         #region Windows Form Designer generated code

         /// <summary>
         /// Required method for Designer support - do not modify
         /// the contents of this method with the code editor.
         /// </summary>
         private void InitializeComponent()
      {
         this.UIRockwellL5K = new JaldeMex.SEButton();
         this.UIUnityProXVM = new JaldeMex.SEButton();
         this.UIFileName = new JaldeMex.SETextBox();
         this.UISelectFile = new JaldeMex.SEButton();
         this.panel1 = new System.Windows.Forms.Panel();
         this.UICreates = new JaldeMex.SEButton();
         this.UICancel = new JaldeMex.SEButton();
         this.panel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // UIRockwellL5K
         // 
         this.UIRockwellL5K.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
         this.UIRockwellL5K.ButtonMeaning = JaldeMex.SEMeans.INFORMATION;
         this.UIRockwellL5K.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UIRockwellL5K.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
         this.UIRockwellL5K.Location = new System.Drawing.Point(34, 24);
         this.UIRockwellL5K.Name = "UIRockwellL5K";
         this.UIRockwellL5K.Size = new System.Drawing.Size(200, 23);
         this.UIRockwellL5K.TabIndex = 0;
         this.UIRockwellL5K.Text = "Rockwell L5K";
         this.UIRockwellL5K.UseVisualStyleBackColor = false;
         this.UIRockwellL5K.Click += new System.EventHandler(this.UIRockwellL5K_Click);
         // 
         // UIUnityProXVM
         // 
         this.UIUnityProXVM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
         this.UIUnityProXVM.ButtonMeaning = JaldeMex.SEMeans.INFORMATION;
         this.UIUnityProXVM.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UIUnityProXVM.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
         this.UIUnityProXVM.Location = new System.Drawing.Point(34, 53);
         this.UIUnityProXVM.Name = "UIUnityProXVM";
         this.UIUnityProXVM.Size = new System.Drawing.Size(200, 23);
         this.UIUnityProXVM.TabIndex = 1;
         this.UIUnityProXVM.Text = "Unity Pro XVM";
         this.UIUnityProXVM.UseVisualStyleBackColor = false;
         this.UIUnityProXVM.Click += new System.EventHandler(this.UIUnityProXVM_Click);
         // 
         // UIFileName
         // 
         this.UIFileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.UIFileName.Location = new System.Drawing.Point(13, 100);
         this.UIFileName.Name = "UIFileName";
         this.UIFileName.Size = new System.Drawing.Size(221, 20);
         this.UIFileName.TabIndex = 2;
         // 
         // UISelectFile
         // 
         this.UISelectFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
         this.UISelectFile.ButtonMeaning = JaldeMex.SEMeans.INFORMATION;
         this.UISelectFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UISelectFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
         this.UISelectFile.Location = new System.Drawing.Point(240, 97);
         this.UISelectFile.Name = "UISelectFile";
         this.UISelectFile.Size = new System.Drawing.Size(31, 23);
         this.UISelectFile.TabIndex = 3;
         this.UISelectFile.Text = "...";
         this.UISelectFile.UseVisualStyleBackColor = false;
         this.UISelectFile.Click += new System.EventHandler(this.UISelectFile_Click);
         // 
         // panel1
         // 
         this.panel1.Controls.Add(this.UICreates);
         this.panel1.Controls.Add(this.UICancel);
         this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.panel1.Location = new System.Drawing.Point(0, 216);
         this.panel1.Name = "panel1";
         this.panel1.Size = new System.Drawing.Size(284, 48);
         this.panel1.TabIndex = 7;
         // 
         // UICreates
         // 
         this.UICreates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.UICreates.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
         this.UICreates.ButtonMeaning = JaldeMex.SEMeans.INFORMATION;
         this.UICreates.Enabled = false;
         this.UICreates.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UICreates.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
         this.UICreates.Location = new System.Drawing.Point(88, 3);
         this.UICreates.Name = "UICreates";
         this.UICreates.Size = new System.Drawing.Size(89, 39);
         this.UICreates.TabIndex = 1;
         this.UICreates.Text = "Creates";
         this.UICreates.UseVisualStyleBackColor = false;
         this.UICreates.Click += new System.EventHandler(this.UICreates_Click);
         // 
         // UICancel
         // 
         this.UICancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.UICancel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
         this.UICancel.ButtonMeaning = JaldeMex.SEMeans.CANCELLATION;
         this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UICancel.ForeColor = System.Drawing.SystemColors.ControlText;
         this.UICancel.Location = new System.Drawing.Point(183, 3);
         this.UICancel.Name = "UICancel";
         this.UICancel.Size = new System.Drawing.Size(89, 39);
         this.UICancel.TabIndex = 0;
         this.UICancel.Text = "Cancel";
         this.UICancel.UseVisualStyleBackColor = false;
         this.UICancel.Click += new System.EventHandler(this.UICancel_Click);
         // 
         // FakeLinkCreationDialog
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(284, 264);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.UISelectFile);
         this.Controls.Add(this.UIFileName);
         this.Controls.Add(this.UIUnityProXVM);
         this.Controls.Add(this.UIRockwellL5K);
         this.Name = "FakeLinkCreationDialog";
         this.Text = "FakeLinkCreationDialog";
         this.panel1.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

        #endregion
        private JaldeMex.SEButton UIRockwellL5K;
        private JaldeMex.SEButton UIUnityProXVM;
        private JaldeMex.SETextBox UIFileName;
        private JaldeMex.SEButton UISelectFile;
        private System.Windows.Forms.Panel panel1;
        private JaldeMex.SEButton UICreates;
        private JaldeMex.SEButton UICancel;
    }
}
