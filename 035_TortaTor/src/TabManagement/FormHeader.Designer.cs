namespace TortaTor.TabManagement
{
    partial class FormHeader
    {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHeader));
            this.UIFormButtonImages = new System.Windows.Forms.ImageList(this.components);
            this.UIMenuImageList = new System.Windows.Forms.ImageList(this.components);
            this.UIMenu = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuNewConfiguration = new System.Windows.Forms.ToolStripButton();
            this.MenuOpenConfiguration = new System.Windows.Forms.ToolStripButton();
            this.MenuSaveConfiguration = new System.Windows.Forms.ToolStripButton();
            this.MenuAddLink = new System.Windows.Forms.ToolStripButton();
            this.MainMenu = new System.Windows.Forms.PictureBox();
            this.UIHeaderMovePanel = new HeaderMovePanel();
            this.UIFormButtonHide = new FormButton();
            this.UIFormButtonMaximize = new FormButton();
            this.UIFormButtonClose = new FormButton();
            this.HeaderToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.UIMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainMenu)).BeginInit();
            this.UIHeaderMovePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UIFormButtonHide)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIFormButtonMaximize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIFormButtonClose)).BeginInit();
            this.SuspendLayout();
            // 
            // UIFormButtonImages
            // 
            this.UIFormButtonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("UIFormButtonImages.ImageStream")));
            this.UIFormButtonImages.TransparentColor = System.Drawing.Color.Transparent;
            this.UIFormButtonImages.Images.SetKeyName(0, "Hide");
            this.UIFormButtonImages.Images.SetKeyName(1, "Maximize");
            this.UIFormButtonImages.Images.SetKeyName(2, "Close");
            // 
            // UIMenuImageList
            // 
            this.UIMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("UIMenuImageList.ImageStream")));
            this.UIMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.UIMenuImageList.Images.SetKeyName(0, "MenuNew.png");
            // 
            // UIMenu
            // 
            this.UIMenu.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UIMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.UIMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuNewConfiguration,
            this.MenuOpenConfiguration,
            this.MenuSaveConfiguration,
            this.toolStripSeparator1,
            this.MenuAddLink});
            this.UIMenu.Location = new System.Drawing.Point(48, 23);
            this.UIMenu.Name = "UIMenu";
            this.UIMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.UIMenu.Size = new System.Drawing.Size(753, 25);
            this.UIMenu.TabIndex = 5;
            this.UIMenu.Text = "New Configuration";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // MenuNewConfiguration
            // 
            this.MenuNewConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MenuNewConfiguration.Image = ((System.Drawing.Image)(resources.GetObject("MenuNewConfiguration.Image")));
            this.MenuNewConfiguration.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MenuNewConfiguration.Name = "MenuNewConfiguration";
            this.MenuNewConfiguration.Size = new System.Drawing.Size(23, 22);
            this.MenuNewConfiguration.Text = "toolStripButton1";
            this.MenuNewConfiguration.ToolTipText = "New Configuration Project";
            this.MenuNewConfiguration.Click += new System.EventHandler(this.MenuNewConfiguration_Click);
            // 
            // MenuOpenConfiguration
            // 
            this.MenuOpenConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MenuOpenConfiguration.Image = ((System.Drawing.Image)(resources.GetObject("MenuOpenConfiguration.Image")));
            this.MenuOpenConfiguration.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MenuOpenConfiguration.Name = "MenuOpenConfiguration";
            this.MenuOpenConfiguration.Size = new System.Drawing.Size(23, 22);
            this.MenuOpenConfiguration.Text = "Open Configuration";
            this.MenuOpenConfiguration.ToolTipText = "Open Configuration Project";
            this.MenuOpenConfiguration.Click += new System.EventHandler(this.MenuOpenConfiguration_Click);
            // 
            // MenuSaveConfiguration
            // 
            this.MenuSaveConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MenuSaveConfiguration.Image = ((System.Drawing.Image)(resources.GetObject("MenuSaveConfiguration.Image")));
            this.MenuSaveConfiguration.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MenuSaveConfiguration.Name = "MenuSaveConfiguration";
            this.MenuSaveConfiguration.Size = new System.Drawing.Size(23, 22);
            this.MenuSaveConfiguration.Text = "Save Configuration";
            this.MenuSaveConfiguration.ToolTipText = "Save Configuration Project";
            this.MenuSaveConfiguration.Click += new System.EventHandler(this.MenuSaveConfiguration_Click);
            // 
            // MenuAddLink
            // 
            this.MenuAddLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MenuAddLink.Image = ((System.Drawing.Image)(resources.GetObject("MenuAddLink.Image")));
            this.MenuAddLink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MenuAddLink.Name = "MenuAddLink";
            this.MenuAddLink.Size = new System.Drawing.Size(23, 22);
            this.MenuAddLink.Text = "Add Symbols link";
            this.MenuAddLink.ToolTipText = "Add A Symbols link";
            this.MenuAddLink.Click += new System.EventHandler(this.MenuAddLink_Click);
            // 
            // MainMenu
            // 
            this.MainMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.MainMenu.Image = ((System.Drawing.Image)(resources.GetObject("MainMenu.Image")));
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(48, 48);
            this.MainMenu.TabIndex = 1;
            this.MainMenu.TabStop = false;
            this.MainMenu.Click += new System.EventHandler(this.MainMenu_Click);
            // 
            // UIHeaderMovePanel
            // 
            this.UIHeaderMovePanel.Controls.Add(this.UIFormButtonHide);
            this.UIHeaderMovePanel.Controls.Add(this.UIFormButtonMaximize);
            this.UIHeaderMovePanel.Controls.Add(this.UIFormButtonClose);
            this.UIHeaderMovePanel.DisplayActive = false;
            this.UIHeaderMovePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UIHeaderMovePanel.FileName = null;
            this.UIHeaderMovePanel.Location = new System.Drawing.Point(48, 0);
            this.UIHeaderMovePanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.UIHeaderMovePanel.Name = "UIHeaderMovePanel";
            this.UIHeaderMovePanel.Size = new System.Drawing.Size(753, 21);
            this.UIHeaderMovePanel.TabIndex = 4;
            // 
            // UIFormButtonHide
            // 
            this.UIFormButtonHide.Dock = System.Windows.Forms.DockStyle.Right;
            this.UIFormButtonHide.Location = new System.Drawing.Point(690, 0);
            this.UIFormButtonHide.Name = "UIFormButtonHide";
            this.UIFormButtonHide.Size = new System.Drawing.Size(21, 21);
            this.UIFormButtonHide.Style = FormButton.FormButtonStyle.Hide;
            this.UIFormButtonHide.TabIndex = 4;
            this.UIFormButtonHide.TabStop = false;
            this.UIFormButtonHide.Click += new System.EventHandler(this.FormButton_Click);
            // 
            // UIFormButtonMaximize
            // 
            this.UIFormButtonMaximize.Dock = System.Windows.Forms.DockStyle.Right;
            this.UIFormButtonMaximize.Location = new System.Drawing.Point(711, 0);
            this.UIFormButtonMaximize.Name = "UIFormButtonMaximize";
            this.UIFormButtonMaximize.Size = new System.Drawing.Size(21, 21);
            this.UIFormButtonMaximize.Style = FormButton.FormButtonStyle.Maximize;
            this.UIFormButtonMaximize.TabIndex = 4;
            this.UIFormButtonMaximize.TabStop = false;
            this.UIFormButtonMaximize.Click += new System.EventHandler(this.FormButton_Click);
            // 
            // UIFormButtonClose
            // 
            this.UIFormButtonClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.UIFormButtonClose.Location = new System.Drawing.Point(732, 0);
            this.UIFormButtonClose.Name = "UIFormButtonClose";
            this.UIFormButtonClose.Size = new System.Drawing.Size(21, 21);
            this.UIFormButtonClose.Style = FormButton.FormButtonStyle.Close;
            this.UIFormButtonClose.TabIndex = 4;
            this.UIFormButtonClose.TabStop = false;
            this.UIFormButtonClose.Click += new System.EventHandler(this.FormButton_Click);
            // 
            // FormHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.UIMenu);
            this.Controls.Add(this.UIHeaderMovePanel);
            this.Controls.Add(this.MainMenu);
            this.Name = "FormHeader";
            this.Size = new System.Drawing.Size(801, 48);
            this.UIMenu.ResumeLayout(false);
            this.UIMenu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainMenu)).EndInit();
            this.UIHeaderMovePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UIFormButtonHide)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIFormButtonMaximize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIFormButtonClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox MainMenu;
        private HeaderMovePanel UIHeaderMovePanel;
        private FormButton UIFormButtonHide;
        private FormButton UIFormButtonMaximize;
        private FormButton UIFormButtonClose;
        private System.Windows.Forms.ImageList UIFormButtonImages;
        private System.Windows.Forms.ImageList UIMenuImageList;
        private System.Windows.Forms.ToolStrip UIMenu;
        private System.Windows.Forms.ToolStripButton MenuNewConfiguration;
        private System.Windows.Forms.ToolStripButton MenuOpenConfiguration;
        private System.Windows.Forms.ToolStripButton MenuSaveConfiguration;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton MenuAddLink;
        private System.Windows.Forms.ToolTip HeaderToolTip;
    }
}
