namespace LinkCreationUI
{
    partial class DynamicConnectionConfiguration
    {
        private System.ComponentModel.IContainer components = null;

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
            this.seLabel1 = new JaldeMex.SELabel();
            this.UIConnectionIdentifier = new JaldeMex.SETextBox();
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
            this.ContainerPanel = new System.Windows.Forms.Panel();
            this.seLabel2 = new JaldeMex.SELabel();
            this.cbContainers = new JaldeMex.SEComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.ContainerPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // seLabel1
            // 
            this.seLabel1.AutoSize = true;
            this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel1.Location = new System.Drawing.Point(3, 4);
            this.seLabel1.Name = "seLabel1";
            this.seLabel1.Size = new System.Drawing.Size(47, 13);
            this.seLabel1.TabIndex = 0;
            this.seLabel1.Text = "Identifier";
            // 
            // UIConnectionIdentifier
            // 
            this.UIConnectionIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIConnectionIdentifier.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIConnectionIdentifier.Location = new System.Drawing.Point(3, 21);
            this.UIConnectionIdentifier.Name = "UIConnectionIdentifier";
            this.UIConnectionIdentifier.Size = new System.Drawing.Size(241, 20);
            this.UIConnectionIdentifier.TabIndex = 1;
            this.UIConnectionIdentifier.OnValueChanged += new System.EventHandler(this.UIConnectionIdentifier_OnValueChanged);
            // 
            // UIOpen
            // 
            this.UIOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIOpen.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
            this.UIOpen.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UIOpen.Enabled = false;
            this.UIOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOpen.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.UIOpen.Location = new System.Drawing.Point(42, 1);
            this.UIOpen.Name = "UIOpen";
            this.UIOpen.Size = new System.Drawing.Size(121, 23);
            this.UIOpen.TabIndex = 3;
            this.UIOpen.Text = "Open Link";
            this.UIOpen.UseVisualStyleBackColor = false;
            this.UIOpen.Click += new System.EventHandler(this.UICreates_Click);
            // 
            // UICancel
            // 
            this.UICancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UICancel.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
            this.UICancel.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UICancel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.UICancel.Location = new System.Drawing.Point(169, 1);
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
            this.UIConnectionParameterInspector.Location = new System.Drawing.Point(0, 72);
            this.UIConnectionParameterInspector.Name = "UIConnectionParameterInspector";
            this.UIConnectionParameterInspector.Size = new System.Drawing.Size(249, 134);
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
            this.panel1.Controls.Add(this.seLabel1);
            this.panel1.Controls.Add(this.UIConnectionIdentifier);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(249, 46);
            this.panel1.TabIndex = 6;
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.seLabel2);
            this.ContainerPanel.Controls.Add(this.cbContainers);
            this.ContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ContainerPanel.Location = new System.Drawing.Point(0, 46);
            this.ContainerPanel.Name = "ContainerPanel";
            this.ContainerPanel.Size = new System.Drawing.Size(249, 26);
            this.ContainerPanel.TabIndex = 7;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel2.Location = new System.Drawing.Point(3, 4);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(52, 13);
            this.seLabel2.TabIndex = 1;
            this.seLabel2.Text = "Container";
            // 
            // cbContainers
            // 
            this.cbContainers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbContainers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbContainers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbContainers.FormattingEnabled = true;
            this.cbContainers.Location = new System.Drawing.Point(62, 1);
            this.cbContainers.Name = "cbContainers";
            this.cbContainers.ReadOnly = false;
            this.cbContainers.Size = new System.Drawing.Size(182, 21);
            this.cbContainers.TabIndex = 0;
            this.cbContainers.SelectedIndexChanged += new System.EventHandler(this.UIContainers_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.UICancel);
            this.panel3.Controls.Add(this.UIOpen);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 206);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(249, 26);
            this.panel3.TabIndex = 8;
            // 
            // DynamicConnectionConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.UIConnectionParameterInspector);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.ContainerPanel);
            this.Controls.Add(this.panel1);
            this.Name = "DynamicConnectionConfiguration";
            this.Size = new System.Drawing.Size(249, 232);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private JaldeMex.SELabel seLabel1;
        private JaldeMex.SETextBox UIConnectionIdentifier;
        private JaldeMex.SEButton UIOpen;
        private JaldeMex.SEButton UICancel;
        private System.Windows.Forms.OpenFileDialog UIOpenFileDialog;
        private LinkCreationUI.Connections.ConnectionParameterInspector UIConnectionParameterInspector;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn1;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn2;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel ContainerPanel;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SEComboBox cbContainers;
        private System.Windows.Forms.Panel panel3;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn4;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn5;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn6;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn7;
    }
}
