/*
 * A custom title bar for a borderless window, built as a user control whose height is held at 50
 * pixels. Its three caption buttons and its double-click change the parent form's window state
 * directly. Its toolbar and main-menu clicks are re-raised as public events for the host form to
 * handle. The Save button's enabled state follows the static ProjectManager.CanSaveProject flag
 * through a change event. Text and FileName are forwarded to the inner move panel, which displays
 * them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TortaTor.TabManagement
{
    public partial class FormHeader : UserControl
    {
        public event System.EventHandler OnMenuDisplayRequested;
        public event System.EventHandler OnMenuNewConfiguration;
        public event System.EventHandler OnMenuOpenConfiguration;
        public event System.EventHandler OnMenuSaveConfiguration;
        public event System.EventHandler OnMenuAddLink;

        /// <summary>
        /// The height the constructor and OnResize enforce; it overrides the 48 pixels set in the
        /// designer.
        /// </summary>
        int _TargetedHeight = 50;

        public FormHeader()
        {
            InitializeComponent();
            // Assign the button images to the buttons
            UIFormButtonHide.ButtonImages = UIFormButtonImages.Images;
            UIFormButtonMaximize.ButtonImages = UIFormButtonImages.Images;
            UIFormButtonClose.ButtonImages = UIFormButtonImages.Images;
            this.Height = _TargetedHeight;
            // Called once directly so the Save button matches the current project state before any
            // change event arrives; the handler ignores its arguments, so nulls are fine.
            WhenProjectManagerCanSaveProjectChanged(null, null);

            // The subscription is to a static event, so every FormHeader instance reacts to the
            // same project state.
            ProjectManager.OnCanSaveProjectChanged += WhenProjectManagerCanSaveProjectChanged;
        }

        public String FileName
        {
            get
            {
                return UIHeaderMovePanel.FileName;
            }
            set
            {
                UIHeaderMovePanel.FileName = value;
                // The panel's tool tip text is read after the assignment, so the hover text comes
                // from the panel's state once the new name is applied.
                HeaderToolTip.SetToolTip(UIHeaderMovePanel, UIHeaderMovePanel.ToolTipText);
            }
        }


        /// <summary>
        /// Mirrored to the move panel, which shows the caption; the control itself draws no text.
        /// </summary>
        public override String Text { get { return base.Text; } set { base.Text = value; UIHeaderMovePanel.Text = value; } }

        /// <summary>
        /// Write-only; the host sets it on focus changes so the background uses the system active
        /// or inactive caption colour.
        /// </summary>
        public bool ParentFocussed { set { if (value) { this.BackColor = SystemColors.ActiveCaption; } else { this.BackColor = SystemColors.InactiveCaption; } } }


        protected override void OnResize(System.EventArgs e)
        {
            // Ensure that the height does not change. This could be a property when desired.
            if (this.Height != _TargetedHeight) { this.Height = _TargetedHeight; }
            base.OnResize(e);
        } // OnResize(eventargs)

        protected override void OnDoubleClick(System.EventArgs e)
        {
            // A minimized window also falls to the else branch and becomes maximized.
            if (this.ParentForm.WindowState == System.Windows.Forms.FormWindowState.Maximized)
            {
                this.ParentForm.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.ParentForm.WindowState = FormWindowState.Maximized;

            }
        } // OnDoubleClick(eventargs)

        private void WhenProjectManagerCanSaveProjectChanged(object sender, System.EventArgs e)
        {
            MenuSaveConfiguration.Enabled = ProjectManager.CanSaveProject;
        } // WhenProjectManagerCanSaveProjectChanged()

        private void MainMenu_Click(object sender, System.EventArgs e)
        {
            // Subscribers get null sender and arguments, so they cannot tell which header raised
            // the event.
            if (OnMenuDisplayRequested != null) OnMenuDisplayRequested(null, null);
        } // MainMenu_Click()

        // When one of the buttons is used, act according to the style of button that is it.
        private void FormButton_Click(object sender, EventArgs e)
        {
            // The designer wires only the three FormButtons here, so the cast is expected to
            // succeed; their Style decides the action.
            switch ((sender as FormButton).Style)
            {
                case FormButton.FormButtonStyle.Close:
                    this.ParentForm.Close();
                    break;

                case FormButton.FormButtonStyle.Hide:
                    this.ParentForm.WindowState = FormWindowState.Minimized;
                    break;

                case FormButton.FormButtonStyle.Maximize:
                    if (this.ParentForm.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                    {
                        this.ParentForm.WindowState = FormWindowState.Normal;
                    }
                    else
                    {
                        this.ParentForm.WindowState = FormWindowState.Maximized;

                    }

                    break;
                default:
                    // Reached for any style other than Close, Hide or Maximize.
                    throw new System.Exception("Header Button Configuration error");
            } //switch(button style
        } // FormButton_Click()

        private void MenuAddLink_Click(object sender, EventArgs e)
        {
            if (OnMenuAddLink != null) OnMenuAddLink(null, null);
        } // MenuAddLink_Click()

        private void MenuSaveConfiguration_Click(object sender, EventArgs e)
        {
            if (OnMenuSaveConfiguration != null) OnMenuSaveConfiguration(null, null);
        } // MenuSaveConfiguration_Click()

        private void MenuOpenConfiguration_Click(object sender, EventArgs e)
        {
            if (OnMenuOpenConfiguration != null) OnMenuOpenConfiguration(null, null); 
        } // MenuOpenConfiguration_Click()

        private void MenuNewConfiguration_Click(object sender, EventArgs e)
        {
            if (OnMenuNewConfiguration != null) OnMenuNewConfiguration(null, null);
        } // MenuNewConfiguration_Click()

    } // class
} // namespace
