using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Borderless brand window: an SEFormHeader docked at the top shows the logo and the window
    /// text, drags the form and closes it.
    /// </summary>
    public class SEForm : System.Windows.Forms.Form
    {
        private SEFormHeader _Header;

        public SEForm()
        {
            this.SuspendLayout();
            _Header = new SEFormHeader();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.BackColor = ZallanexColors.SEBackGround;
            this.Controls.Add(_Header);
            this.ResumeLayout(false);
        }

        [Category("Form Header")]
        public Image Logo
        {
            get
            {
                return _Header.Logo;
            }
            set
            {
                _Header.Logo = value;
                _Header.Invalidate();
            }
        }

        /// <summary>
        /// The caption shown in the header; it is also the window title of the taskbar.
        /// </summary>
        [Category("Form Header")]
        public String WindowText
        {
            get
            {
                return _Header.DisplayName;
            }
            set
            {
                _Header.DisplayName = value;
                this.Text = value;
                _Header.Invalidate();
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Controls added later by the derived designer code are docked after the header,
            // so the header is sent to the back to keep it on top of the docking order.
            if ((_Header != null) && (e.Control != _Header)) _Header.SendToBack();
        }
    }
}
