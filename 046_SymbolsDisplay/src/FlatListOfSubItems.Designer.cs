namespace SymbolsDisplay
{
	partial class FlatListOfSubItems
	{
		private System.ComponentModel.IContainer components = null;

		private JaldeMex.SEListBox FlatList;
		private System.Windows.Forms.CheckBox UIDisplayWithIntermediateLevels;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatListOfSubItems));
			this.FlatList = new JaldeMex.SEListBox();
			this.UIDisplayWithIntermediateLevels = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// FlatList
			// 
			this.FlatList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FlatList.FormattingEnabled = true;
			this.FlatList.Location = new System.Drawing.Point(0, 17);
			this.FlatList.Name = "FlatList";
			this.FlatList.Size = new System.Drawing.Size(568, 316);
			this.FlatList.TabIndex = 0;
			// 
			// UIDisplayWithIntermediateLevels
			// 
			this.UIDisplayWithIntermediateLevels.AutoSize = true;
			this.UIDisplayWithIntermediateLevels.Dock = System.Windows.Forms.DockStyle.Top;
			this.UIDisplayWithIntermediateLevels.Location = new System.Drawing.Point(0, 0);
			this.UIDisplayWithIntermediateLevels.Name = "UIDisplayWithIntermediateLevels";
			this.UIDisplayWithIntermediateLevels.Size = new System.Drawing.Size(568, 17);
			this.UIDisplayWithIntermediateLevels.TabIndex = 1;
			this.UIDisplayWithIntermediateLevels.Text = "Display With Intermediate Levels";
			this.UIDisplayWithIntermediateLevels.UseVisualStyleBackColor = true;
			this.UIDisplayWithIntermediateLevels.CheckedChanged += new System.EventHandler(this.UIDisplayWithIntermediateLevels_CheckedChanged);
			// 
			// FlatListOfSubItems
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(568, 333);
			this.Controls.Add(this.FlatList);
			this.Controls.Add(this.UIDisplayWithIntermediateLevels);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FlatListOfSubItems";
			this.Text = "Flat View";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
