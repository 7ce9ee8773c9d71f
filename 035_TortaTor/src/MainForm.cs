/*
 * Wires the main window to ProjectManager: its editor-added event appends and selects one tab per
 * link editor after the fixed project and new link tabs, and its file-name event updates the
 * header and title. The header's menu events either switch tabs or call ProjectManager to create,
 * open or save a project. Closing by the user asks to save first when the project has changed, and
 * Dispose drops the ProjectManager subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TortaTor.TabManagement;

namespace TortaTor
{
    /// <summary>
    /// The main window of the editor: a borderless form with the FormHeader (caption, form buttons
    /// and project menu) on top, resize borders on its edges, and tabs for the project page, the
    /// link creation page and one editor page per link of the project.
    /// </summary>
    public class MainForm : Form
    {
        private const string ApplicationTitle = "TortaTor - Symbols Link Editor";

        private FormHeader UIHeader;
        private TabControl UITabs;
        private TabPage UIProjectTab;
        private TabPage UILinkCreationTab;
        private ProjectManagementTabContent UIProjectManagement;
        private LinkCreationTabContent UILinkCreation;
        private ResizeBorder UIBorderLeft;
        private ResizeBorder UIBorderTop;
        private ResizeBorder UIBorderRight;
        private ResizeBorder UIBorderBottom;

        public MainForm()
        {
            InitializeComponent();
            ProjectManager.OnEditorAdded += WhenEditorAdded;
            ProjectManager.OnProjectFileNameChanged += WhenProjectFileNameChanged;
            // Called once by hand so the header and title show the current project before any
            // change event fires.
            WhenProjectFileNameChanged(null, null);
        }

        /// <summary>
        /// Brings the link creation page to the front, ready for a new link.
        /// </summary>
        public void DisplayLinkCreationTab()
        {
            UITabs.SelectedTab = UILinkCreationTab;
        }

        /// <summary>
        /// Brings the project page to the front.
        /// </summary>
        public void DisplayProjectTab()
        {
            UITabs.SelectedTab = UIProjectTab;
        }

        /// <summary>
        /// The tabs of the window: project, link creation, then one per link editor.
        /// </summary>
        public TabControl Tabs
        {
            get { return UITabs; }
        }

        protected override void OnActivated(EventArgs e)
        {
            UIHeader.ParentFocussed = true;
            // Invalidate(true) repaints the header together with its child controls.
            UIHeader.Invalidate(true);
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            UIHeader.ParentFocussed = false;
            base.OnDeactivate(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user on an unsaved project asks; a Windows shutdown or a close
            // from code goes straight through.
            if ((e.CloseReason == CloseReason.UserClosing) && ProjectManager.NeedToSaveProject)
            {
                DialogResult Answer = MessageBox.Show(this, "The project has changed. Save it before closing?", ApplicationTitle,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (Answer == DialogResult.Cancel)
                {
                    // Cancel keeps the window open; No falls through and closes without saving.
                    e.Cancel = true;
                    return;
                }
                if (Answer == DialogResult.Yes)
                {
                    ProjectManager.SaveProject();
                }
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ProjectManager's static events hold references to this form; removing the
                // handlers lets it be collected and stops calls on a disposed form.
                ProjectManager.OnEditorAdded -= WhenEditorAdded;
                ProjectManager.OnProjectFileNameChanged -= WhenProjectFileNameChanged;
            }
            base.Dispose(disposing);
        }

        private void WhenEditorAdded(LinkEditorControler TheEditor)
        {
            // The tab is removed again by LinkEditorControler.Dispose, which takes it off its
            // parent.
            UITabs.TabPages.Add(TheEditor.Tab);
            UITabs.SelectedTab = TheEditor.Tab;
        }

        private void WhenProjectFileNameChanged(object sender, EventArgs e)
        {
            UIHeader.FileName = ProjectManager.CurrentProjectFileName;
            // For a project file at projects\plant.ttp the title reads "TortaTor - Symbols Link
            // Editor - plant.ttp".
            this.Text = ApplicationTitle + " - " + System.IO.Path.GetFileName(ProjectManager.CurrentProjectFileName);
        }

        private void UIHeader_OnMenuDisplayRequested(object sender, EventArgs e)
        {
            DisplayProjectTab();
        }

        private void UIHeader_OnMenuNewConfiguration(object sender, EventArgs e)
        {
            ProjectManager.NewProject();
        }

        private void UIHeader_OnMenuOpenConfiguration(object sender, EventArgs e)
        {
            ProjectManager.SelectOpenProject();
        }

        private void UIHeader_OnMenuSaveConfiguration(object sender, EventArgs e)
        {
            ProjectManager.SaveProject();
        }

        private void UIHeader_OnMenuAddLink(object sender, EventArgs e)
        {
            DisplayLinkCreationTab();
        }

        /// <summary>
        /// Layout stays suspended while the controls are set up and is resumed once, after every
        /// control is added and docked.
        /// </summary>
        private void InitializeComponent()
        {
            this.UIHeader = new FormHeader();
            this.UITabs = new TabControl();
            this.UIProjectTab = new TabPage();
            this.UILinkCreationTab = new TabPage();
            this.UIProjectManagement = new ProjectManagementTabContent();
            this.UILinkCreation = new LinkCreationTabContent();
            this.UIBorderLeft = new ResizeBorder();
            this.UIBorderTop = new ResizeBorder();
            this.UIBorderRight = new ResizeBorder();
            this.UIBorderBottom = new ResizeBorder();
            this.UITabs.SuspendLayout();
            this.UIProjectTab.SuspendLayout();
            this.UILinkCreationTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIHeader
            // 
            this.UIHeader.Dock = DockStyle.Top;
            this.UIHeader.Name = "UIHeader";
            this.UIHeader.Text = ApplicationTitle;
            this.UIHeader.OnMenuDisplayRequested += new EventHandler(this.UIHeader_OnMenuDisplayRequested);
            this.UIHeader.OnMenuNewConfiguration += new EventHandler(this.UIHeader_OnMenuNewConfiguration);
            this.UIHeader.OnMenuOpenConfiguration += new EventHandler(this.UIHeader_OnMenuOpenConfiguration);
            this.UIHeader.OnMenuSaveConfiguration += new EventHandler(this.UIHeader_OnMenuSaveConfiguration);
            this.UIHeader.OnMenuAddLink += new EventHandler(this.UIHeader_OnMenuAddLink);
            // 
            // UIProjectManagement
            // 
            this.UIProjectManagement.Dock = DockStyle.Fill;
            this.UIProjectManagement.Name = "UIProjectManagement";
            // 
            // UIProjectTab
            // 
            this.UIProjectTab.Controls.Add(this.UIProjectManagement);
            this.UIProjectTab.Name = "UIProjectTab";
            this.UIProjectTab.Text = "Project";
            this.UIProjectTab.UseVisualStyleBackColor = true;
            // 
            // UILinkCreation
            // 
            this.UILinkCreation.Dock = DockStyle.Fill;
            this.UILinkCreation.Name = "UILinkCreation";
            // 
            // UILinkCreationTab
            // 
            this.UILinkCreationTab.Controls.Add(this.UILinkCreation);
            this.UILinkCreationTab.Name = "UILinkCreationTab";
            this.UILinkCreationTab.Text = "New Link";
            this.UILinkCreationTab.UseVisualStyleBackColor = true;
            // 
            // UITabs
            // 
            this.UITabs.Controls.Add(this.UIProjectTab);
            this.UITabs.Controls.Add(this.UILinkCreationTab);
            this.UITabs.Dock = DockStyle.Fill;
            this.UITabs.Name = "UITabs";
            this.UITabs.SelectedIndex = 0;
            this.UITabs.ShowToolTips = true;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 700);
            this.MinimumSize = new Size(640, 480);
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "MainForm";
            this.Text = ApplicationTitle;
            // The last added control docks first: the borders take the edges, then the header
            // the top of what is left, and the tabs fill the rest.
            this.Controls.Add(this.UITabs);
            this.Controls.Add(this.UIHeader);
            this.Controls.Add(this.UIBorderLeft);
            this.Controls.Add(this.UIBorderTop);
            this.Controls.Add(this.UIBorderRight);
            this.Controls.Add(this.UIBorderBottom);
            this.UIBorderLeft.BorderSide = DockStyle.Left;
            this.UIBorderTop.BorderSide = DockStyle.Top;
            this.UIBorderRight.BorderSide = DockStyle.Right;
            this.UIBorderBottom.BorderSide = DockStyle.Bottom;
            this.UILinkCreationTab.ResumeLayout(false);
            this.UIProjectTab.ResumeLayout(false);
            this.UITabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
