namespace SymbolsDisplay.SpecificControls
{
	partial class RangeSimpleRangeEditor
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
			this.UISimpleRangeView = new System.Windows.Forms.Panel();
			this.seLabel1 = new JaldeMex.SELabel();
			this.UILowerValue = new JaldeMex.SETextBox();
			this.seTextBox1 = new JaldeMex.SETextBox();
			this.seLabel4 = new JaldeMex.SELabel();
			this.UIRangeType = new JaldeMex.SEComboBox();
			this.seTextBox3 = new JaldeMex.SETextBox();
			this.seLabel2 = new JaldeMex.SELabel();
			this.UIStep = new JaldeMex.SETextBox();
			this.UIUpperValue = new JaldeMex.SETextBox();
			this.seLabel3 = new JaldeMex.SELabel();
			this.seTextBox2 = new JaldeMex.SETextBox();
			this.UIButtonPanel = new System.Windows.Forms.Panel();
			this.UIOk = new JaldeMex.SEButton();
			this.UICancel = new JaldeMex.SEButton();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.UISimpleRangeView.SuspendLayout();
			this.UIButtonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// UISimpleRangeView
			// 
			this.UISimpleRangeView.Controls.Add(this.seLabel1);
			this.UISimpleRangeView.Controls.Add(this.UILowerValue);
			this.UISimpleRangeView.Controls.Add(this.seTextBox1);
			this.UISimpleRangeView.Controls.Add(this.seLabel4);
			this.UISimpleRangeView.Controls.Add(this.UIRangeType);
			this.UISimpleRangeView.Controls.Add(this.seTextBox3);
			this.UISimpleRangeView.Controls.Add(this.seLabel2);
			this.UISimpleRangeView.Controls.Add(this.UIStep);
			this.UISimpleRangeView.Controls.Add(this.UIUpperValue);
			this.UISimpleRangeView.Controls.Add(this.seLabel3);
			this.UISimpleRangeView.Controls.Add(this.seTextBox2);
			this.UISimpleRangeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UISimpleRangeView.Location = new System.Drawing.Point(0, 0);
			this.UISimpleRangeView.Name = "UISimpleRangeView";
			this.UISimpleRangeView.Size = new System.Drawing.Size(364, 262);
			this.UISimpleRangeView.TabIndex = 14;
			// 
			// seLabel1
			// 
			this.seLabel1.AutoSize = true;
			this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.seLabel1.Location = new System.Drawing.Point(13, 11);
			this.seLabel1.Name = "seLabel1";
			this.seLabel1.Size = new System.Drawing.Size(72, 13);
			this.seLabel1.TabIndex = 3;
			this.seLabel1.Text = "Range Type :";
			// 
			// UILowerValue
			// 
			this.UILowerValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.UILowerValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UILowerValue.Location = new System.Drawing.Point(91, 34);
			this.UILowerValue.Name = "UILowerValue";
			this.UILowerValue.Size = new System.Drawing.Size(259, 20);
			this.UILowerValue.TabIndex = 1;
			// 
			// seTextBox1
			// 
			this.seTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.seTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.seTextBox1.Location = new System.Drawing.Point(91, 60);
			this.seTextBox1.Name = "seTextBox1";
			this.seTextBox1.Size = new System.Drawing.Size(259, 20);
			this.seTextBox1.TabIndex = 1;
			// 
			// seLabel4
			// 
			this.seLabel4.AutoSize = true;
			this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.seLabel4.Location = new System.Drawing.Point(13, 190);
			this.seLabel4.Name = "seLabel4";
			this.seLabel4.Size = new System.Drawing.Size(29, 13);
			this.seLabel4.TabIndex = 8;
			this.seLabel4.Text = "Step";
			// 
			// UIRangeType
			// 
			this.UIRangeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.UIRangeType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIRangeType.FormattingEnabled = true;
			this.UIRangeType.Items.AddRange(new object[] {
			"[a..b]",
			"[a..b[",
			"]a..b]",
			"]a..b["});
			this.UIRangeType.Location = new System.Drawing.Point(91, 7);
			this.UIRangeType.Name = "UIRangeType";
			this.UIRangeType.ReadOnly = false;
			this.UIRangeType.Size = new System.Drawing.Size(141, 21);
			this.UIRangeType.TabIndex = 2;
			// 
			// seTextBox3
			// 
			this.seTextBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.seTextBox3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.seTextBox3.Location = new System.Drawing.Point(91, 214);
			this.seTextBox3.Name = "seTextBox3";
			this.seTextBox3.Size = new System.Drawing.Size(259, 20);
			this.seTextBox3.TabIndex = 7;
			// 
			// seLabel2
			// 
			this.seLabel2.AutoSize = true;
			this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.seLabel2.Location = new System.Drawing.Point(13, 36);
			this.seLabel2.Name = "seLabel2";
			this.seLabel2.Size = new System.Drawing.Size(72, 13);
			this.seLabel2.TabIndex = 4;
			this.seLabel2.Text = "Lower Value :";
			// 
			// UIStep
			// 
			this.UIStep.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.UIStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIStep.Location = new System.Drawing.Point(91, 188);
			this.UIStep.Name = "UIStep";
			this.UIStep.Size = new System.Drawing.Size(259, 20);
			this.UIStep.TabIndex = 7;
			// 
			// UIUpperValue
			// 
			this.UIUpperValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.UIUpperValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIUpperValue.Location = new System.Drawing.Point(91, 131);
			this.UIUpperValue.Name = "UIUpperValue";
			this.UIUpperValue.Size = new System.Drawing.Size(259, 20);
			this.UIUpperValue.TabIndex = 5;
			// 
			// seLabel3
			// 
			this.seLabel3.AutoSize = true;
			this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.seLabel3.Location = new System.Drawing.Point(13, 133);
			this.seLabel3.Name = "seLabel3";
			this.seLabel3.Size = new System.Drawing.Size(72, 13);
			this.seLabel3.TabIndex = 6;
			this.seLabel3.Text = "Upper Value :";
			// 
			// seTextBox2
			// 
			this.seTextBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.seTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.seTextBox2.Location = new System.Drawing.Point(91, 157);
			this.seTextBox2.Name = "seTextBox2";
			this.seTextBox2.Size = new System.Drawing.Size(259, 20);
			this.seTextBox2.TabIndex = 5;
			// 
			// UIButtonPanel
			// 
			this.UIButtonPanel.Controls.Add(this.UIOk);
			this.UIButtonPanel.Controls.Add(this.UICancel);
			this.UIButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.UIButtonPanel.Location = new System.Drawing.Point(0, 262);
			this.UIButtonPanel.Name = "UIButtonPanel";
			this.UIButtonPanel.Size = new System.Drawing.Size(364, 31);
			this.UIButtonPanel.TabIndex = 13;
			// 
			// UIOk
			// 
			this.UIOk.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.UIOk.ButtonMeaning = JaldeMex.SEMeans.Standard;
			this.UIOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIOk.ForeColor = System.Drawing.SystemColors.ControlText;
			this.UIOk.Location = new System.Drawing.Point(202, 5);
			this.UIOk.Name = "UIOk";
			this.UIOk.Size = new System.Drawing.Size(67, 23);
			this.UIOk.TabIndex = 9;
			this.UIOk.Text = "Ok";
			this.UIOk.UseVisualStyleBackColor = false;
			// 
			// UICancel
			// 
			this.UICancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.UICancel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.UICancel.ButtonMeaning = JaldeMex.SEMeans.Standard;
			this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UICancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.UICancel.Location = new System.Drawing.Point(275, 5);
			this.UICancel.Name = "UICancel";
			this.UICancel.Size = new System.Drawing.Size(86, 23);
			this.UICancel.TabIndex = 9;
			this.UICancel.Text = "Cancel";
			this.UICancel.UseVisualStyleBackColor = false;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// RangeSimpleRangeEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.UISimpleRangeView);
			this.Controls.Add(this.UIButtonPanel);
			this.Name = "RangeSimpleRangeValueEditor";
			this.Size = new System.Drawing.Size(364, 293);
			this.UISimpleRangeView.ResumeLayout(false);
			this.UISimpleRangeView.PerformLayout();
			this.UIButtonPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel UISimpleRangeView;
		private JaldeMex.SELabel seLabel1;
		private JaldeMex.SETextBox UILowerValue;
		private JaldeMex.SETextBox seTextBox1;
		private JaldeMex.SELabel seLabel4;
		private JaldeMex.SEComboBox UIRangeType;
		private JaldeMex.SETextBox seTextBox3;
		private JaldeMex.SELabel seLabel2;
		private JaldeMex.SETextBox UIStep;
		private JaldeMex.SETextBox UIUpperValue;
		private JaldeMex.SELabel seLabel3;
		private JaldeMex.SETextBox seTextBox2;
		private System.Windows.Forms.Panel UIButtonPanel;
		private JaldeMex.SEButton UIOk;
		private JaldeMex.SEButton UICancel;
		private System.Windows.Forms.ErrorProvider errorProvider1;
	}
}
