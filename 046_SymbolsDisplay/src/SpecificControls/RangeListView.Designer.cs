namespace SymbolsDisplay.SpecificControls
{
	partial class RangeListView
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
			this.components = new System.ComponentModel.Container();
			this.UIEditPanel = new System.Windows.Forms.Panel();
			this.btDelete = new System.Windows.Forms.Button();
			this.UIAddValue = new System.Windows.Forms.Button();
			this.UIRangeListBox = new JaldeMex.SEListBox();
			this.UIAddContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.UIAddSimpleValueMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.UIAddSimpleRangeMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.UIEditPanel.SuspendLayout();
			this.UIAddContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// UIEditPanel
			// 
			this.UIEditPanel.Controls.Add(this.btDelete);
			this.UIEditPanel.Controls.Add(this.UIAddValue);
			this.UIEditPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.UIEditPanel.Location = new System.Drawing.Point(0, 0);
			this.UIEditPanel.Name = "UIEditPanel";
			this.UIEditPanel.Size = new System.Drawing.Size(265, 23);
			this.UIEditPanel.TabIndex = 0;
			// 
			// btDelete
			// 
			this.btDelete.Dock = System.Windows.Forms.DockStyle.Left;
			this.btDelete.Location = new System.Drawing.Point(55, 0);
			this.btDelete.Name = "btDelete";
			this.btDelete.Size = new System.Drawing.Size(54, 23);
			this.btDelete.TabIndex = 1;
			this.btDelete.Text = "-";
			this.btDelete.UseVisualStyleBackColor = true;
			this.btDelete.Click += new System.EventHandler(this.UIDelete_Click);
			// 
			// UIAddValue
			// 
			this.UIAddValue.Dock = System.Windows.Forms.DockStyle.Left;
			this.UIAddValue.Location = new System.Drawing.Point(0, 0);
			this.UIAddValue.Name = "UIAddValue";
			this.UIAddValue.Size = new System.Drawing.Size(55, 23);
			this.UIAddValue.TabIndex = 0;
			this.UIAddValue.Text = "+";
			this.UIAddValue.UseVisualStyleBackColor = true;
			this.UIAddValue.Click += new System.EventHandler(this.UIAddValue_Click);
			// 
			// UIRangeListBox
			// 
			this.UIRangeListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIRangeListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UIRangeListBox.FormattingEnabled = true;
			this.UIRangeListBox.Location = new System.Drawing.Point(0, 23);
			this.UIRangeListBox.Name = "UIRangeListBox";
			this.UIRangeListBox.ReadOnly = false;
			this.UIRangeListBox.ScrollAlwaysVisible = true;
			this.UIRangeListBox.Size = new System.Drawing.Size(265, 124);
			this.UIRangeListBox.TabIndex = 1;
			this.UIRangeListBox.SelectedIndexChanged += new System.EventHandler(this.UIRangeListBox_SelectedIndexChanged);
			// 
			// UIAddContextMenu
			// 
			this.UIAddContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.UIAddSimpleValueMenu,
			this.UIAddSimpleRangeMenu});
			this.UIAddContextMenu.Name = "UIAddContextMenu";
			this.UIAddContextMenu.Size = new System.Drawing.Size(172, 48);
			// 
			// UIAddSimpleValueMenu
			// 
			this.UIAddSimpleValueMenu.Name = "UIAddSimpleValueMenu";
			this.UIAddSimpleValueMenu.Size = new System.Drawing.Size(171, 22);
			this.UIAddSimpleValueMenu.Text = "Add Simple Value";
			this.UIAddSimpleValueMenu.Click += new System.EventHandler(this.UIAddSimpleValueMenu_Click);
			// 
			// UIAddSimpleRangeMenu
			// 
			this.UIAddSimpleRangeMenu.Name = "UIAddSimpleRangeMenu";
			this.UIAddSimpleRangeMenu.Size = new System.Drawing.Size(171, 22);
			this.UIAddSimpleRangeMenu.Text = "Add Simple Range";
			this.UIAddSimpleRangeMenu.Click += new System.EventHandler(this.UIAddSimpleRangeMenu_Click);
			// 
			// RangeListView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.UIRangeListBox);
			this.Controls.Add(this.UIEditPanel);
			this.Name = "RangeListView";
			this.Size = new System.Drawing.Size(265, 147);
			this.UIEditPanel.ResumeLayout(false);
			this.UIAddContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel UIEditPanel;
		private JaldeMex.SEListBox UIRangeListBox;
		private System.Windows.Forms.Button btDelete;
		private System.Windows.Forms.Button UIAddValue;
		private System.Windows.Forms.ContextMenuStrip UIAddContextMenu;
		private System.Windows.Forms.ToolStripMenuItem UIAddSimpleValueMenu;
		private System.Windows.Forms.ToolStripMenuItem UIAddSimpleRangeMenu;
	}
}
