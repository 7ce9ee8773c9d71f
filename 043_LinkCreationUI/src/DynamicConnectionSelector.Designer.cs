namespace LinkCreationUI
{
    partial class DynamicConnectionSelector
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.UIConnectionParameterInspector = new LinkCreationUI.Connections.ConnectionParameterInspector();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.myDataGridViewColumn1 = new LinkCreationUI.Connections.MyDataGridViewColumn();
            this.UIActionButtonPanel = new System.Windows.Forms.Panel();
            this.UICancel = new JaldeMex.SEButton();
            this.UIOK = new JaldeMex.SEButton();
            this.panel1.SuspendLayout();
            this.UIActionButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.UIConnectionParameterInspector);
            this.panel1.Location = new System.Drawing.Point(3, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(415, 261);
            this.panel1.TabIndex = 0;
            // 
            // UIConnectionParameterInspector
            // 
            this.UIConnectionParameterInspector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIConnectionParameterInspector.Location = new System.Drawing.Point(0, 0);
            this.UIConnectionParameterInspector.Name = "UIConnectionParameterInspector";
            this.UIConnectionParameterInspector.Size = new System.Drawing.Size(415, 261);
            this.UIConnectionParameterInspector.TabIndex = 0;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Parameter";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 80;
            // 
            // myDataGridViewColumn1
            // 
            this.myDataGridViewColumn1.HeaderText = "Value";
            this.myDataGridViewColumn1.Locked = false;
            this.myDataGridViewColumn1.Name = "myDataGridViewColumn1";
            // 
            // UIActionButtonPanel
            // 
            this.UIActionButtonPanel.Controls.Add(this.UICancel);
            this.UIActionButtonPanel.Controls.Add(this.UIOK);
            this.UIActionButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UIActionButtonPanel.Location = new System.Drawing.Point(0, 294);
            this.UIActionButtonPanel.Name = "UIActionButtonPanel";
            this.UIActionButtonPanel.Size = new System.Drawing.Size(421, 30);
            this.UIActionButtonPanel.TabIndex = 1;
            // 
            // UICancel
            // 
            this.UICancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UICancel.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
            this.UICancel.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UICancel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.UICancel.Location = new System.Drawing.Point(343, 3);
            this.UICancel.Name = "UICancel";
            this.UICancel.Size = new System.Drawing.Size(75, 23);
            this.UICancel.TabIndex = 1;
            this.UICancel.Text = "Cancel";
            this.UICancel.UseVisualStyleBackColor = false;
            this.UICancel.Click += new System.EventHandler(this.UICancel_Click);
            // 
            // UIOK
            // 
            this.UIOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIOK.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
            this.UIOK.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UIOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOK.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.UIOK.Location = new System.Drawing.Point(262, 3);
            this.UIOK.Name = "UIOK";
            this.UIOK.Size = new System.Drawing.Size(75, 23);
            this.UIOK.TabIndex = 0;
            this.UIOK.Text = "Select";
            this.UIOK.UseVisualStyleBackColor = false;
            this.UIOK.Click += new System.EventHandler(this.UIOK_Click);
            // 
            // DynamicConnectionSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UIActionButtonPanel);
            this.Controls.Add(this.panel1);
            this.Name = "DynamicConnectionSelector";
            this.Size = new System.Drawing.Size(421, 324);
            this.panel1.ResumeLayout(false);
            this.UIActionButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel UIActionButtonPanel;
        private JaldeMex.SEButton UICancel;
        private JaldeMex.SEButton UIOK;
        private LinkCreationUI.Connections.ConnectionParameterInspector UIConnectionParameterInspector;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private LinkCreationUI.Connections.MyDataGridViewColumn myDataGridViewColumn1;
    }
}
