namespace LinkCreationUI
{
    partial class FileBasedConnectionConfiguration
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.UIIdentifierInstruction = new JaldeMex.SELabel();
            this.UIFileName = new JaldeMex.SETextBox();
            this.UISelectFile = new JaldeMex.SEButton();
            this.UIOpen = new JaldeMex.SEButton();
            this.UICancel = new JaldeMex.SEButton();
            this.UIOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.UIConnectionParameterInspector = new LinkCreationUI.Connections.ConnectionParameterInspector();
            this.myDataGridViewColumn7 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.myDataGridViewColumn6 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.myDataGridViewColumn5 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.myDataGridViewColumn4 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.myDataGridViewColumn3 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.myDataGridViewColumn2 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.myDataGridViewColumn1 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.UILabel1 = new JaldeMex.SELabel();
            this.UIRequestedUpdateMode = new JaldeMex.SEComboBox();
            this.UIIsRelative = new JaldeMex.SECheckBox();
            this.ContainerPanel = new System.Windows.Forms.Panel();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIContainers = new JaldeMex.SEComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.ContainerPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIIdentifierInstruction
            // 
            this.UIIdentifierInstruction.AutoSize = true;
            this.UIIdentifierInstruction.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIIdentifierInstruction.Location = new System.Drawing.Point(3, 4);
            this.UIIdentifierInstruction.Name = "UIIdentifierInstruction";
            this.UIIdentifierInstruction.Size = new System.Drawing.Size(76, 13);
            this.UIIdentifierInstruction.TabIndex = 0;
            this.UIIdentifierInstruction.Text = "Selects a File :";
            // 
            // UIFileName
            // 
            this.UIFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIFileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIFileName.Location = new System.Drawing.Point(3, 21);
            this.UIFileName.Name = "UIFileName";
            this.UIFileName.ReadOnly = true;
            this.UIFileName.Size = new System.Drawing.Size(362, 20);
            this.UIFileName.TabIndex = 1;
            // 
            // UISelectFile
            // 
            this.UISelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UISelectFile.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UISelectFile.ButtonMeaning = JaldeMex.SEMeans.Update;
            this.UISelectFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UISelectFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UISelectFile.Location = new System.Drawing.Point(371, 19);
            this.UISelectFile.Name = "UISelectFile";
            this.UISelectFile.Size = new System.Drawing.Size(33, 23);
            this.UISelectFile.TabIndex = 2;
            this.UISelectFile.Text = "...";
            this.UISelectFile.UseVisualStyleBackColor = false;
            this.UISelectFile.Click += new System.EventHandler(this.UISelectFile_Click);
            // 
            // UIOpen
            // 
            this.UIOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIOpen.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.UIOpen.ButtonMeaning = JaldeMex.SEMeans.Assign;
            this.UIOpen.Enabled = false;
            this.UIOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOpen.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.UIOpen.Location = new System.Drawing.Point(211, 1);
            this.UIOpen.Name = "UIOpen";
            this.UIOpen.Size = new System.Drawing.Size(111, 23);
            this.UIOpen.TabIndex = 3;
            this.UIOpen.Text = "Open Link";
            this.UIOpen.UseVisualStyleBackColor = false;
            this.UIOpen.Click += new System.EventHandler(this.UICreates_Click);
            // 
            // UICancel
            // 
            this.UICancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UICancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.UICancel.ButtonMeaning = JaldeMex.SEMeans.Assign;
            this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UICancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.UICancel.Location = new System.Drawing.Point(328, 1);
            this.UICancel.Name = "UICancel";
            this.UICancel.Size = new System.Drawing.Size(75, 23);
            this.UICancel.TabIndex = 4;
            this.UICancel.Text = "Cancel";
            this.UICancel.UseVisualStyleBackColor = false;
            this.UICancel.Click += new System.EventHandler(this.UICancel_Click);
            // 
            // UIConnectionParameterInspector
            // 
            this.UIConnectionParameterInspector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIConnectionParameterInspector.Location = new System.Drawing.Point(0, 104);
            this.UIConnectionParameterInspector.Name = "UIConnectionParameterInspector";
            this.UIConnectionParameterInspector.Size = new System.Drawing.Size(408, 113);
            this.UIConnectionParameterInspector.TabIndex = 5;
            this.UIConnectionParameterInspector.Visible = false;
            // 
            // myDataGridViewColumn7
            // 
            this.myDataGridViewColumn7.HeaderText = "Value";
            this.myDataGridViewColumn7.Locked = false;
            this.myDataGridViewColumn7.Name = "myDataGridViewColumn7";
            // 
            // myDataGridViewColumn6
            // 
            this.myDataGridViewColumn6.HeaderText = "Value";
            this.myDataGridViewColumn6.Locked = false;
            this.myDataGridViewColumn6.Name = "myDataGridViewColumn6";
            // 
            // myDataGridViewColumn5
            // 
            this.myDataGridViewColumn5.HeaderText = "Value";
            this.myDataGridViewColumn5.Locked = false;
            this.myDataGridViewColumn5.Name = "myDataGridViewColumn5";
            // 
            // myDataGridViewColumn4
            // 
            this.myDataGridViewColumn4.HeaderText = "Value";
            this.myDataGridViewColumn4.Locked = false;
            this.myDataGridViewColumn4.Name = "myDataGridViewColumn4";
            // 
            // myDataGridViewColumn3
            // 
            this.myDataGridViewColumn3.HeaderText = "Value";
            this.myDataGridViewColumn3.Locked = false;
            this.myDataGridViewColumn3.Name = "myDataGridViewColumn3";
            // 
            // myDataGridViewColumn2
            // 
            this.myDataGridViewColumn2.HeaderText = "Value";
            this.myDataGridViewColumn2.Locked = false;
            this.myDataGridViewColumn2.Name = "myDataGridViewColumn2";
            // 
            // myDataGridViewColumn1
            // 
            this.myDataGridViewColumn1.HeaderText = "Value";
            this.myDataGridViewColumn1.Locked = false;
            this.myDataGridViewColumn1.Name = "myDataGridViewColumn1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.UILabel1);
            this.panel1.Controls.Add(this.UIRequestedUpdateMode);
            this.panel1.Controls.Add(this.UIIsRelative);
            this.panel1.Controls.Add(this.UIIdentifierInstruction);
            this.panel1.Controls.Add(this.UIFileName);
            this.panel1.Controls.Add(this.UISelectFile);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(408, 78);
            this.panel1.TabIndex = 6;
            // 
            // UILabel1
            // 
            this.UILabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UILabel1.AutoSize = true;
            this.UILabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UILabel1.Location = new System.Drawing.Point(212, 51);
            this.UILabel1.Name = "UILabel1";
            this.UILabel1.Size = new System.Drawing.Size(75, 13);
            this.UILabel1.TabIndex = 5;
            this.UILabel1.Text = "Update Mode:";
            this.UILabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIRequestedUpdateMode
            // 
            this.UIRequestedUpdateMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIRequestedUpdateMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UIRequestedUpdateMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIRequestedUpdateMode.FormattingEnabled = true;
            this.UIRequestedUpdateMode.Items.AddRange(new object[] {
            "None",
            "OnDemand",
            "Dynamic"});
            this.UIRequestedUpdateMode.Location = new System.Drawing.Point(293, 48);
            this.UIRequestedUpdateMode.Name = "UIRequestedUpdateMode";
            this.UIRequestedUpdateMode.ReadOnly = false;
            this.UIRequestedUpdateMode.Size = new System.Drawing.Size(110, 21);
            this.UIRequestedUpdateMode.TabIndex = 4;
            this.UIRequestedUpdateMode.SelectedIndexChanged += new System.EventHandler(this.UIRequestedUpdateMode_SelectedIndexChanged);
            // 
            // UIIsRelative
            // 
            this.UIIsRelative.AutoSize = true;
            this.UIIsRelative.Location = new System.Drawing.Point(4, 48);
            this.UIIsRelative.Name = "UIIsRelative";
            this.UIIsRelative.ReadOnly = false;
            this.UIIsRelative.Size = new System.Drawing.Size(159, 17);
            this.UIIsRelative.TabIndex = 3;
            this.UIIsRelative.Text = "Makes relative to Project file";
            this.UIIsRelative.UseVisualStyleBackColor = true;
            this.UIIsRelative.CheckedChanged += new System.EventHandler(this.UIIsRelative_CheckedChanged);
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.seLabel2);
            this.ContainerPanel.Controls.Add(this.UIContainers);
            this.ContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ContainerPanel.Location = new System.Drawing.Point(0, 78);
            this.ContainerPanel.Name = "ContainerPanel";
            this.ContainerPanel.Size = new System.Drawing.Size(408, 26);
            this.ContainerPanel.TabIndex = 7;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(3, 4);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(52, 13);
            this.seLabel2.TabIndex = 1;
            this.seLabel2.Text = "Container";
            // 
            // UIContainers
            // 
            this.UIContainers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.UIContainers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UIContainers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIContainers.FormattingEnabled = true;
            this.UIContainers.Location = new System.Drawing.Point(62, 1);
            this.UIContainers.Name = "UIContainers";
            this.UIContainers.ReadOnly = false;
            this.UIContainers.Size = new System.Drawing.Size(341, 21);
            this.UIContainers.TabIndex = 0;
            this.UIContainers.SelectedIndexChanged += new System.EventHandler(this.UIContainers_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.UICancel);
            this.panel3.Controls.Add(this.UIOpen);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 217);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(408, 26);
            this.panel3.TabIndex = 8;
            // 
            // FileBasedConnectionConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.UIConnectionParameterInspector);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.ContainerPanel);
            this.Controls.Add(this.panel1);
            this.Name = "FileBasedConnectionConfiguration";
            this.Size = new System.Drawing.Size(408, 243);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private JaldeMex.SELabel UIIdentifierInstruction;
        private JaldeMex.SETextBox UIFileName;
        private JaldeMex.SEButton UISelectFile;
        private JaldeMex.SEButton UIOpen;
        private JaldeMex.SEButton UICancel;
        private System.Windows.Forms.OpenFileDialog UIOpenFileDialog;
        private Connections.ConnectionParameterInspector UIConnectionParameterInspector;
        private Connections.MyDataGridViewColumn myDataGridViewColumn1;
        private Connections.MyDataGridViewColumn myDataGridViewColumn2;
        private Connections.MyDataGridViewColumn myDataGridViewColumn3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel ContainerPanel;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SEComboBox UIContainers;
        private System.Windows.Forms.Panel panel3;
        private Connections.MyDataGridViewColumn myDataGridViewColumn4;
        private Connections.MyDataGridViewColumn myDataGridViewColumn5;
        private Connections.MyDataGridViewColumn myDataGridViewColumn6;
        private Connections.MyDataGridViewColumn myDataGridViewColumn7;
        private JaldeMex.SECheckBox UIIsRelative;
        private JaldeMex.SEComboBox UIRequestedUpdateMode;
        private JaldeMex.SELabel UILabel1;
    }
}
