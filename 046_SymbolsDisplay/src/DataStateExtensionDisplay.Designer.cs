namespace SymbolsDisplay
{
    partial class DataStateExtensionDisplay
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
            if (_DataStateProvider != null)
            {
                _DataStateProvider.OnDataQualityChanged -= WhenDataQualityChanged;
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
            this.components = new System.ComponentModel.Container();
            this.UIIcon = new System.Windows.Forms.PictureBox();
            this.MenuSelector = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.NotSupportedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.InvalidToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NotCompiledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NotGeneratedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GoodToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UIToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.UIIcon)).BeginInit();
            this.MenuSelector.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIIcon
            // 
            this.UIIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIIcon.Location = new System.Drawing.Point(0, 0);
            this.UIIcon.Name = "UIIcon";
            this.UIIcon.Size = new System.Drawing.Size(63, 59);
            this.UIIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.UIIcon.TabIndex = 0;
            this.UIIcon.TabStop = false;
            // 
            // MenuSelector
            // 
            this.MenuSelector.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NotSupportedToolStripMenuItem,
            this.InvalidToolStripMenuItem,
            this.NotCompiledToolStripMenuItem,
            this.NotGeneratedToolStripMenuItem,
            this.GoodToolStripMenuItem});
            this.MenuSelector.Name = "MenuSelector";
            this.MenuSelector.Size = new System.Drawing.Size(153, 136);
            // 
            // NotSupportedToolStripMenuItem
            // 
            this.NotSupportedToolStripMenuItem.Name = "UINotSupported";
            this.NotSupportedToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.NotSupportedToolStripMenuItem.Text = "Not Supported";
            this.NotSupportedToolStripMenuItem.Click += new System.EventHandler(this.NotSupportedToolStripMenuItem_Click);
            // 
            // InvalidToolStripMenuItem
            // 
            this.InvalidToolStripMenuItem.Name = "UIInvalid";
            this.InvalidToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.InvalidToolStripMenuItem.Text = "Invalid";
            this.InvalidToolStripMenuItem.Click += new System.EventHandler(this.InvalidToolStripMenuItem_Click);
            // 
            // NotCompiledToolStripMenuItem
            // 
            this.NotCompiledToolStripMenuItem.Name = "UINotCompiled";
            this.NotCompiledToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.NotCompiledToolStripMenuItem.Text = "Not Compiled";
            this.NotCompiledToolStripMenuItem.Click += new System.EventHandler(this.NotCompiledToolStripMenuItem_Click);
            // 
            // NotGeneratedToolStripMenuItem
            // 
            this.NotGeneratedToolStripMenuItem.Name = "UINotGenerated";
            this.NotGeneratedToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.NotGeneratedToolStripMenuItem.Text = "Not Generated";
            this.NotGeneratedToolStripMenuItem.Click += new System.EventHandler(this.NotGeneratedToolStripMenuItem_Click);
            // 
            // GoodToolStripMenuItem
            // 
            this.GoodToolStripMenuItem.Name = "UIGood";
            this.GoodToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.GoodToolStripMenuItem.Text = "Good";
            this.GoodToolStripMenuItem.Click += new System.EventHandler(this.GoodToolStripMenuItem_Click);
            // 
            // UIToolTip
            // 
            this.UIToolTip.ToolTipTitle = "Definition quality indication";
            // 
            // DataStateExtensionDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.MenuSelector;
            this.Controls.Add(this.UIIcon);
            this.Name = "DataStateExtensionDisplay";
            this.Size = new System.Drawing.Size(63, 59);
            ((System.ComponentModel.ISupportInitialize)(this.UIIcon)).EndInit();
            this.MenuSelector.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox UIIcon;
        private System.Windows.Forms.ContextMenuStrip MenuSelector;
        private System.Windows.Forms.ToolStripMenuItem NotSupportedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem InvalidToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem NotCompiledToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem NotGeneratedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GoodToolStripMenuItem;
        private System.Windows.Forms.ToolTip UIToolTip;
    }
}
