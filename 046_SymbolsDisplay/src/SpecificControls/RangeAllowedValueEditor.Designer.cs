namespace SymbolsDisplay.SpecificControls
{
    partial class RangeAllowedValueEditor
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.UIValueTypeSelector = new JaldeMex.SECheckBox();
            this.UILowerValue = new JaldeMex.SETextBox();
            this.UIRangeType = new JaldeMex.SEComboBox();
            this.seLabel1 = new JaldeMex.SELabel();
            this.seLabel2 = new JaldeMex.SELabel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIUpperValue = new JaldeMex.SETextBox();
            this.UIStep = new JaldeMex.SETextBox();
            this.seLabel4 = new JaldeMex.SELabel();
            this.UIOk = new JaldeMex.SEButton();
            this.UICancel = new JaldeMex.SEButton();
            this.seTextBox1 = new JaldeMex.SETextBox();
            this.seTextBox2 = new JaldeMex.SETextBox();
            this.seTextBox3 = new JaldeMex.SETextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.UIButtonPanel = new System.Windows.Forms.Panel();
            this.UISimpleRangeView = new System.Windows.Forms.Panel();
            this.UISimpleValueView = new System.Windows.Forms.Panel();
            this.seLabel6 = new JaldeMex.SELabel();
            this.UISimpleValue = new JaldeMex.SETextBox();
            this.UISimpleValueComment = new JaldeMex.SETextBox();
            this.seLabel5 = new JaldeMex.SELabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.UIButtonPanel.SuspendLayout();
            this.UISimpleRangeView.SuspendLayout();
            this.UISimpleValueView.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIValueTypeSelector
            // 
            this.UIValueTypeSelector.AutoSize = true;
            this.UIValueTypeSelector.Dock = System.Windows.Forms.DockStyle.Top;
            this.UIValueTypeSelector.Location = new System.Drawing.Point(0, 0);
            this.UIValueTypeSelector.Name = "UIValueTypeSelector";
            this.UIValueTypeSelector.Size = new System.Drawing.Size(354, 17);
            this.UIValueTypeSelector.TabIndex = 0;
            this.UIValueTypeSelector.Text = "Entry as Range";
            this.UIValueTypeSelector.UseVisualStyleBackColor = true;
            this.UIValueTypeSelector.CheckedChanged += new System.EventHandler(this.UIValueTypeSelector_CheckedChanged);
            // 
            // UILowerValue
            // 
            this.UILowerValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.UILowerValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UILowerValue.Location = new System.Drawing.Point(91, 34);
            this.UILowerValue.Name = "UILowerValue";
            this.UILowerValue.Size = new System.Drawing.Size(249, 20);
            this.UILowerValue.TabIndex = 1;
            // 
            // UIRangeType
            // 
            this.UIRangeType.FormattingEnabled = true;
            this.UIRangeType.Items.AddRange(new object[] {
            "[a..b]",
            "[a..b[",
            "]a..b]",
            "]a..b["});
            this.UIRangeType.Location = new System.Drawing.Point(91, 7);
            this.UIRangeType.Name = "UIRangeType";
            this.UIRangeType.ReadOnly = false;
            this.UIRangeType.Size = new System.Drawing.Size(100, 21);
            this.UIRangeType.TabIndex = 2;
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
            // seLabel3
            // 
            this.seLabel3.AutoSize = true;
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel3.Location = new System.Drawing.Point(13, 92);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(72, 13);
            this.seLabel3.TabIndex = 6;
            this.seLabel3.Text = "Upper Value :";
            // 
            // UIUpperValue
            // 
            this.UIUpperValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.UIUpperValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIUpperValue.Location = new System.Drawing.Point(91, 90);
            this.UIUpperValue.Name = "UIUpperValue";
            this.UIUpperValue.Size = new System.Drawing.Size(249, 20);
            this.UIUpperValue.TabIndex = 5;
            // 
            // UIStep
            // 
            this.UIStep.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.UIStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStep.Location = new System.Drawing.Point(91, 147);
            this.UIStep.Name = "UIStep";
            this.UIStep.Size = new System.Drawing.Size(249, 20);
            this.UIStep.TabIndex = 7;
            // 
            // seLabel4
            // 
            this.seLabel4.AutoSize = true;
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel4.Location = new System.Drawing.Point(13, 149);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(29, 13);
            this.seLabel4.TabIndex = 8;
            this.seLabel4.Text = "Step";
            // 
            // UIOk
            // 
            this.UIOk.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UIOk.ButtonMeaning = JaldeMex.SEMeans.Secondary;
            this.UIOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOk.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UIOk.Location = new System.Drawing.Point(27, 5);
            this.UIOk.Name = "UIOk";
            this.UIOk.Size = new System.Drawing.Size(139, 23);
            this.UIOk.TabIndex = 9;
            this.UIOk.Text = "Ok";
            this.UIOk.UseVisualStyleBackColor = false;
            this.UIOk.Click += new System.EventHandler(this.UIOk_Click);
            // 
            // UICancel
            // 
            this.UICancel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UICancel.ButtonMeaning = JaldeMex.SEMeans.Secondary;
            this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UICancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UICancel.Location = new System.Drawing.Point(169, 5);
            this.UICancel.Name = "UICancel";
            this.UICancel.Size = new System.Drawing.Size(156, 23);
            this.UICancel.TabIndex = 9;
            this.UICancel.Text = "Cancel";
            this.UICancel.UseVisualStyleBackColor = false;
            this.UICancel.Click += new System.EventHandler(this.UICancel_Click);
            // 
            // seTextBox1
            // 
            this.seTextBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.seTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.seTextBox1.Location = new System.Drawing.Point(91, 60);
            this.seTextBox1.Name = "seTextBox1";
            this.seTextBox1.Size = new System.Drawing.Size(249, 20);
            this.seTextBox1.TabIndex = 1;
            // 
            // seTextBox2
            // 
            this.seTextBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.seTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.seTextBox2.Location = new System.Drawing.Point(91, 116);
            this.seTextBox2.Name = "seTextBox2";
            this.seTextBox2.Size = new System.Drawing.Size(249, 20);
            this.seTextBox2.TabIndex = 5;
            // 
            // seTextBox3
            // 
            this.seTextBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.seTextBox3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.seTextBox3.Location = new System.Drawing.Point(91, 173);
            this.seTextBox3.Name = "seTextBox3";
            this.seTextBox3.Size = new System.Drawing.Size(249, 20);
            this.seTextBox3.TabIndex = 7;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // UIButtonPanel
            // 
            this.UIButtonPanel.Controls.Add(this.UIOk);
            this.UIButtonPanel.Controls.Add(this.UICancel);
            this.UIButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UIButtonPanel.Location = new System.Drawing.Point(0, 454);
            this.UIButtonPanel.Name = "UIButtonPanel";
            this.UIButtonPanel.Size = new System.Drawing.Size(354, 31);
            this.UIButtonPanel.TabIndex = 11;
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
            this.UISimpleRangeView.Location = new System.Drawing.Point(0, 197);
            this.UISimpleRangeView.Name = "UISimpleRangeView";
            this.UISimpleRangeView.Size = new System.Drawing.Size(354, 204);
            this.UISimpleRangeView.TabIndex = 12;
            // 
            // UISimpleValueView
            // 
            this.UISimpleValueView.Controls.Add(this.seLabel6);
            this.UISimpleValueView.Controls.Add(this.UISimpleValue);
            this.UISimpleValueView.Controls.Add(this.UISimpleValueComment);
            this.UISimpleValueView.Controls.Add(this.seLabel5);
            this.UISimpleValueView.Location = new System.Drawing.Point(3, 23);
            this.UISimpleValueView.Name = "UISimpleValueView";
            this.UISimpleValueView.Size = new System.Drawing.Size(348, 91);
            this.UISimpleValueView.TabIndex = 13;
            // 
            // seLabel6
            // 
            this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel6.Location = new System.Drawing.Point(13, 34);
            this.seLabel6.Name = "seLabel6";
            this.seLabel6.Size = new System.Drawing.Size(72, 13);
            this.seLabel6.TabIndex = 8;
            this.seLabel6.Text = "Comment :";
            this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UISimpleValue
            // 
            this.UISimpleValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.UISimpleValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISimpleValue.Location = new System.Drawing.Point(91, 6);
            this.UISimpleValue.Name = "UISimpleValue";
            this.UISimpleValue.Size = new System.Drawing.Size(231, 20);
            this.UISimpleValue.TabIndex = 6;
            this.UISimpleValue.Validated += new System.EventHandler(this.UISimpleValue_Validated);
            // 
            // UISimpleValueComment
            // 
            this.UISimpleValueComment.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.UISimpleValueComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISimpleValueComment.Location = new System.Drawing.Point(91, 32);
            this.UISimpleValueComment.Multiline = true;
            this.UISimpleValueComment.Name = "UISimpleValueComment";
            this.UISimpleValueComment.Size = new System.Drawing.Size(231, 46);
            this.UISimpleValueComment.TabIndex = 5;
            this.UISimpleValueComment.Validated += new System.EventHandler(this.UISimpleValueComment_Validated);
            // 
            // seLabel5
            // 
            this.seLabel5.AutoSize = true;
            this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel5.Location = new System.Drawing.Point(13, 8);
            this.seLabel5.Name = "seLabel5";
            this.seLabel5.Size = new System.Drawing.Size(72, 13);
            this.seLabel5.TabIndex = 7;
            this.seLabel5.Text = "Single Value :";
            // 
            // RangeAllowedValueEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UISimpleRangeView);
            this.Controls.Add(this.UISimpleValueView);
            this.Controls.Add(this.UIValueTypeSelector);
            this.Controls.Add(this.UIButtonPanel);
            this.Name = "RangeAllowedValueEditor";
            this.Size = new System.Drawing.Size(354, 485);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.UIButtonPanel.ResumeLayout(false);
            this.UISimpleRangeView.ResumeLayout(false);
            this.UISimpleRangeView.PerformLayout();
            this.UISimpleValueView.ResumeLayout(false);
            this.UISimpleValueView.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private JaldeMex.SECheckBox UIValueTypeSelector;
        private JaldeMex.SETextBox UILowerValue;
        private JaldeMex.SEComboBox UIRangeType;
        private JaldeMex.SELabel seLabel1;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SELabel seLabel3;
        private JaldeMex.SETextBox UIUpperValue;
        private JaldeMex.SETextBox UIStep;
        private JaldeMex.SELabel seLabel4;
        private JaldeMex.SEButton UIOk;
        private JaldeMex.SEButton UICancel;
        private JaldeMex.SETextBox seTextBox1;
        private JaldeMex.SETextBox seTextBox2;
        private JaldeMex.SETextBox seTextBox3;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Panel UISimpleValueView;
        private System.Windows.Forms.Panel UISimpleRangeView;
        private JaldeMex.SELabel seLabel6;
        private JaldeMex.SETextBox UISimpleValue;
        private JaldeMex.SETextBox UISimpleValueComment;
        private JaldeMex.SELabel seLabel5;
        private System.Windows.Forms.Panel UIButtonPanel;
    }
}
