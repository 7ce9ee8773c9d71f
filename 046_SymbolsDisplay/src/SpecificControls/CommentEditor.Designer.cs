namespace SymbolsDisplay.SpecificControls
{
  partial class CommentEditor
  {
    private System.ComponentModel.IContainer components;
    private JaldeMex.SETextBox UICommentText;
    private System.Windows.Forms.Panel UIActionPanel;
    private JaldeMex.SEListBox UILanguageList;
    private JaldeMex.SEButton UIAction;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.ContextMenuStrip UILanguageContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem addLanguageToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyToNewLanguageToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem removeCurrentLanguageToolStripMenuItem;

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.UIActionPanel = new System.Windows.Forms.Panel();
      this.UILanguageList = new JaldeMex.SEListBox();
      this.UIAction = new JaldeMex.SEButton();
      this.UICommentText = new JaldeMex.SETextBox();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.UILanguageContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.addLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.removeCurrentLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.copyToNewLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.UIActionPanel.SuspendLayout();
      this.UILanguageContextMenuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // UIActionPanel
      // 
      this.UIActionPanel.Controls.Add(this.UILanguageList);
      this.UIActionPanel.Controls.Add(this.UIAction);
      this.UIActionPanel.Dock = System.Windows.Forms.DockStyle.Right;
      this.UIActionPanel.Location = new System.Drawing.Point(321, 0);
      this.UIActionPanel.Name = "UIActionPanel";
      this.UIActionPanel.Size = new System.Drawing.Size(58, 150);
      this.UIActionPanel.TabIndex = 14;
      this.UIActionPanel.Visible = false;
      // 
      // UILanguageList
      // 
      this.UILanguageList.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.UILanguageList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.UILanguageList.FormattingEnabled = true;
      this.UILanguageList.Location = new System.Drawing.Point(0, 22);
      this.UILanguageList.Name = "UILanguageList";
      this.UILanguageList.ReadOnly = false;
      this.UILanguageList.Size = new System.Drawing.Size(58, 128);
      this.UILanguageList.TabIndex = 0;
      this.UILanguageList.SelectedIndexChanged += new System.EventHandler(this.UILanguageList_SelectedIndexChanged);
      // 
      // UIAction
      // 
      this.UIAction.BackColor = System.Drawing.SystemColors.ButtonHighlight;
      this.UIAction.ButtonMeaning = JaldeMex.SEMeans.Action;
      this.UIAction.ContextMenuStrip = this.UILanguageContextMenuStrip;
      this.UIAction.Dock = System.Windows.Forms.DockStyle.Top;
      this.UIAction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.UIAction.ForeColor = System.Drawing.SystemColors.ControlText;
      this.UIAction.Location = new System.Drawing.Point(0, 0);
      this.UIAction.Margin = new System.Windows.Forms.Padding(0);
      this.UIAction.Name = "UIAction";
      this.UIAction.Size = new System.Drawing.Size(58, 22);
      this.UIAction.TabIndex = 1;
      this.UIAction.Text = "+ / -";
      this.UIAction.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      this.UIAction.UseVisualStyleBackColor = false;
      this.UIAction.Click += new System.EventHandler(this.UIAction_Click);
      // 
      // UICommentText
      // 
      this.UICommentText.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.UICommentText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.UICommentText.Location = new System.Drawing.Point(0, 0);
      this.UICommentText.Multiline = true;
      this.UICommentText.Name = "UICommentText";
      this.UICommentText.ReadOnly = true;
      this.UICommentText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.UICommentText.Size = new System.Drawing.Size(321, 150);
      this.UICommentText.TabIndex = 13;
      // 
      // splitter1
      // 
      this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
      this.splitter1.Location = new System.Drawing.Point(318, 0);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(3, 150);
      this.splitter1.TabIndex = 15;
      this.splitter1.TabStop = false;
      this.splitter1.Visible = false;
      // 
      // UILanguageContextMenuStrip
      // 
      this.UILanguageContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.addLanguageToolStripMenuItem,
        this.copyToNewLanguageToolStripMenuItem,
        this.removeCurrentLanguageToolStripMenuItem});
      this.UILanguageContextMenuStrip.Name = "UILanguageContextMenuStrip";
      this.UILanguageContextMenuStrip.Size = new System.Drawing.Size(216, 92);
      // 
      // addLanguageToolStripMenuItem
      // 
      this.addLanguageToolStripMenuItem.Name = "addLanguageToolStripMenuItem";
      this.addLanguageToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
      this.addLanguageToolStripMenuItem.Text = "Add Language";
      this.addLanguageToolStripMenuItem.Click += new System.EventHandler(this.addLanguageToolStripMenuItem_Click);
      // 
      // removeCurrentLanguageToolStripMenuItem
      // 
      this.removeCurrentLanguageToolStripMenuItem.Name = "removeCurrentLanguageToolStripMenuItem";
      this.removeCurrentLanguageToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
      this.removeCurrentLanguageToolStripMenuItem.Text = "Remove Current Language";
      this.removeCurrentLanguageToolStripMenuItem.Click += new System.EventHandler(this.removeCurrentLanguageToolStripMenuItem_Click);
      // 
      // copyToNewLanguageToolStripMenuItem
      // 
      this.copyToNewLanguageToolStripMenuItem.Name = "copyToNewLanguageToolStripMenuItem";
      this.copyToNewLanguageToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
      this.copyToNewLanguageToolStripMenuItem.Text = "Copy to New Language";
      this.copyToNewLanguageToolStripMenuItem.Click += new System.EventHandler(this.copyToNewLanguageToolStripMenuItem_Click);
      // 
      // CommentEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitter1);
      this.Controls.Add(this.UICommentText);
      this.Controls.Add(this.UIActionPanel);
      this.Name = "CommentEditor";
      this.Size = new System.Drawing.Size(379, 150);
      this.UIActionPanel.ResumeLayout(false);
      this.UILanguageContextMenuStrip.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
