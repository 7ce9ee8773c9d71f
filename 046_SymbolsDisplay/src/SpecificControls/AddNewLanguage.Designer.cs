namespace SymbolsDisplay.SpecificControls
{
	partial class AddNewLanguage
	{
		private System.ComponentModel.IContainer components = null;

		private JaldeMex.SEComboBox UIListOfLanguages;
		private JaldeMex.SEButton UIOk;
		private JaldeMex.SEButton UICancel;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewLanguage));
			this.UIListOfLanguages = new JaldeMex.SEComboBox();
			this.UIOk = new JaldeMex.SEButton();
			this.UICancel = new JaldeMex.SEButton();
			this.SuspendLayout();
			// 
			// UIListOfLanguages
			// 
			this.UIListOfLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.UIListOfLanguages, "UIListOfLanguages");
			this.UIListOfLanguages.FormattingEnabled = true;
			this.UIListOfLanguages.Name = "UIListOfLanguages";
			this.UIListOfLanguages.ReadOnly = false;
			this.UIListOfLanguages.SelectedIndexChanged += new System.EventHandler(this.UIListOfLanguages_SelectedIndexChanged);
			// 
			// UIOk
			// 
			this.UIOk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
			this.UIOk.ButtonMeaning = default(JaldeMex.SEMeans);
			resources.ApplyResources(this.UIOk, "UIOk");
			this.UIOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.UIOk.Name = "UIOk";
			this.UIOk.UseVisualStyleBackColor = false;
			this.UIOk.Click += new System.EventHandler(this.UIOk_Click);
			// 
			// UICancel
			// 
			this.UICancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
			this.UICancel.ButtonMeaning = default(JaldeMex.SEMeans);
			resources.ApplyResources(this.UICancel, "UICancel");
			this.UICancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.UICancel.Name = "UICancel";
			this.UICancel.UseVisualStyleBackColor = false;
			this.UICancel.Click += new System.EventHandler(this.UICancel_Click);
			// 
			// AddNewLanguage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.UICancel);
			this.Controls.Add(this.UIOk);
			this.Controls.Add(this.UIListOfLanguages);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "AddNewLanguage";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
		}
	}
}
