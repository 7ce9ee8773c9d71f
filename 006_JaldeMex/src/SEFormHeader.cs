/*
 * Provides a 34-pixel title bar control that docks to the top of its form and paints a background,
 * an optional logo and a caption. The user can drag the parent form by it, and it hosts a close
 * button on the right. Dragging relies on shared state: OnMouseDown captures the mouse and records
 * the grab point, OnMouseMove moves ParentForm while the drag flag is set, and OnMouseUp releases
 * it. The button's Click goes to formButton_Click, which raises the matching public event before
 * closing or hiding ParentForm. Visibility and maximize state are read and written through
 * ParentForm, and visibility changes are marshalled to the UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace JaldeMex
{
    public class SEFormHeader : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Signature SetParentVisible uses to re-run itself on the control's UI thread through
        /// Invoke.
        /// </summary>
        private delegate void SetBoolParamEventHandler(Boolean value);

        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp; OnMouseMove moves the form only while it is
        /// true.
        /// </summary>
        private Boolean _MoveInProgress;
        /// <summary>
        /// Cursor position inside this header where the drag started, in header client coordinates;
        /// it stays the same for the whole drag (see OnMouseMove).
        /// </summary>
        private Point _ClickLocation;
        /// <summary>
        /// Optional image that OnPaint scales into a 32x32 square at the left edge; null draws
        /// nothing.
        /// </summary>
        private Image _Logo;
        private System.ComponentModel.IContainer components;

  
        /// <summary>
        /// The colour is written to base.BackColor because this class's own BackColor setter
        /// discards every value.
        /// </summary>
        public SEFormHeader()
        {
            this.InitializeComponent();
            base.BackColor = ZallanexColors.SEGreen;
        }

        /// <summary>
        /// The setter ignores assignments, so the header keeps the colour set in the constructor
        /// whatever the designer or a caller writes.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
            }
        }


        private void SEFormHeader_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Setting the logo does not repaint the header by itself; the new image appears on the
        /// next OnPaint.
        /// </summary>
        [Category("Form Header")]
        public System.Drawing.Image Logo
        {
            get
            {
                return _Logo;
            }
            set
            {
                _Logo = value;
            }
        }

        /// <summary>
        /// Reads and writes the same base.Text that OnPaint draws as the caption.
        /// </summary>
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String DisplayName
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public event System.EventHandler OnCloseDialog;
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event System.EventHandler OnHideDialog;
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event System.EventHandler OnMaximizeDialog;


        /// <summary>
        /// The getter reads ParentForm directly. The setter goes through SetParentVisible, which
        /// also brings the form to the front and focuses it, and does nothing when there is no
        /// parent form.
        /// </summary>
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean VisibleDialog
        {
            get
            {
                return this.ParentForm.Visible;
            }
            set
            {
                SetParentVisible(value);
            }
        }

        public void CloseDialog()
        {
            this.ParentForm.Close();
        }

        /// <summary>
        /// Returns false, and ignores writes, when the header is not on a form. Setting true also
        /// makes the form visible, so a hidden form appears maximized; setting false restores
        /// Normal without touching visibility.
        /// </summary>
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Maximized
        {
            get
            {
                if (this.ParentForm == null) return false;
                else return this.ParentForm.WindowState == FormWindowState.Maximized;
            }
            set
            {
                if (this.ParentForm == null) return;
                if (value == true)
                {
                    this.ParentForm.WindowState = FormWindowState.Maximized;
                    this.ParentForm.Visible = true;
                }
                else
                {
                    this.ParentForm.WindowState = FormWindowState.Normal;
                }
            }
        }

        /// <summary>
        /// The setter discards values, so AutoSize stays at the base value.
        /// </summary>
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
            }
        }
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
        }

        /// <summary>
        /// This property and MinimumSize discard assignments, leaving the size limits at the base
        /// values; OnResize enforces the height instead.
        /// </summary>
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }

            set
            {
            }
        }
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }

            set
            {
            }
        }
        [Category("Form Header"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }


       
        /// <summary>
        /// Pins the height to 34 whatever layout asks for. Setting Height raises another resize,
        /// which passes straight through because the height now matches; a designer drag to 50, for
        /// example, becomes 34 before base.OnResize runs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (Height != 34) { Height = 34; }
            base.OnResize(e);
        }
        

        /// <summary>
        /// Capture keeps mouse-move messages coming to the header even when a fast drag takes the
        /// cursor outside it. The base is not called, so MouseDown subscribers on this control are
        /// not notified.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Capture = true;
            _ClickLocation = e.Location;
            _MoveInProgress = true;
        }

        /// <summary>
        /// e.Location is relative to the header, which moves with the form, so the offset from the
        /// grab point is exactly how far the form must move. Example: grab at (10,5) and the cursor
        /// reported at (14,7): the form moves by (4,2), and since the header moved with it, the
        /// cursor sits at (10,5) again.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_MoveInProgress == true)
            {
                Point FormLocation = this.ParentForm.Location;
                Point MoveDist = new Point(e.Location.X - _ClickLocation.X, e.Location.Y - _ClickLocation.Y);
                Point NewFormLocation = new Point(FormLocation.X + MoveDist.X, FormLocation.Y + MoveDist.Y);
                this.ParentForm.Location = NewFormLocation;

                // This works out to the original grab point, because e.Location minus MoveDist
                // equals the old _ClickLocation, so the grab point never drifts during a drag.
                _ClickLocation = new Point(e.Location.X - MoveDist.X, e.Location.Y - MoveDist.Y);
            }
        }

        /// <summary>
        /// Ends the drag and releases the capture taken in OnMouseDown.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Capture = false;
            _MoveInProgress = false;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }


        /// <summary>
        /// Can be called from any thread. When ParentForm needs marshalling, the call is re-run
        /// through Invoke on the header's UI thread, and the else branch then does the work there.
        /// </summary>
        private void SetParentVisible(Boolean value)
        {
            if (this.ParentForm == null) return;
            if (this.ParentForm.InvokeRequired)
            {
                this.Invoke(new SetBoolParamEventHandler(
                            SetParentVisible),
                            new object[] { value });
            }
            else
            {
                this.ParentForm.Visible = value;
                this.ParentForm.BringToFront();
                this.ParentForm.Focus();
            }
        }

        /// <summary>
        /// The sender is the FormButton that was clicked, and its Style picks the action.
        /// Subscribers are raised with null EventArgs before the form is closed or hidden, so they
        /// still see the form in its old state. Maximize only raises OnMaximizeDialog and leaves
        /// any resizing to its handler.
        /// </summary>
        private void formButton_Click(object sender, EventArgs e)
        {
            switch ((sender as FormButton).Style)
            {
                case FormButton.FormButtonStyle.Close:
                    if (OnCloseDialog != null) OnCloseDialog(this, null);
                    this.ParentForm.Close();
                    break;
                case FormButton.FormButtonStyle.Hide:
                    if (OnHideDialog != null) OnHideDialog(this, null);
                    this.ParentForm.Visible = false;
                    break;
                case FormButton.FormButtonStyle.Maximize:
                    if (OnMaximizeDialog != null) OnMaximizeDialog(this, null);
                    break;
                default:
                    // A button with any other style has no action here.
                    throw new System.Exception("Header Button Configuration error");
            }
        }


        private void FormHeader_SystemColorsChanged(object sender, EventArgs e)
        {
            BackColor = SystemColors.ActiveCaption;
            formButton1.BackColor = Color.DarkRed;
            formButton1.ForeColor = SystemColors.ControlDark;
        }
        /// <summary>
        /// Paints in a fixed order: background, logo, caption, then base painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {

            Brush BackgroundBrush = new SolidBrush(this.BackColor);
            e.Graphics.FillRectangle(BackgroundBrush, e.ClipRectangle);
            // The whole source image is scaled into a 32x32 square one pixel in from the top-left
            // corner, which fills the 34-pixel height less a 1-pixel margin top and bottom.
            if (_Logo != null) e.Graphics.DrawImage(_Logo, new Rectangle(1, 1, 32, 32), new Rectangle(0, 0, _Logo.Width, _Logo.Height), GraphicsUnit.Pixel);
            
            if (this.Text != "")
            {
                // The height of "H" serves as the line height for centring the caption vertically.
                // With Height 34 and a measured height of 15, TextY is 9.5. Drawing at x = 34
                // starts the text just right of the logo square.
                Single TextHeight = e.Graphics.MeasureString("H", this.Font).Height;
                Single TextY = (this.Height - TextHeight) / 2;

                e.Graphics.DrawString(this.Text, this.Font, SystemBrushes.ActiveCaptionText, 34, TextY);
            }
            // The brush is created on each paint and disposed here after use.
            BackgroundBrush.Dispose();
            base.OnPaint(e);
        }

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
            this.formButton1 = new JaldeMex.FormButton();
            this.SuspendLayout();
            // formButton1
            this.formButton1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(155)))), ((int)(((byte)(62)))));
            this.formButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.formButton1.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.formButton1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.formButton1.Location = new System.Drawing.Point(this.Width - 30, 0);
            this.formButton1.Name = "formButton1";
            this.formButton1.Size = new System.Drawing.Size(30, 34);
            this.formButton1.Style = JaldeMex.FormButton.FormButtonStyle.Close;
            this.formButton1.TabIndex = 0;
            this.formButton1.Click += new System.EventHandler(this.formButton_Click);
            // SEFormHeader
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.formButton1);
            this.Dock = System.Windows.Forms.DockStyle.Top;
            this.Name = "SEFormHeader";
            this.Size = new System.Drawing.Size(1339, 34);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// The close button built in InitializeComponent and docked right; its Click is wired to
        /// formButton_Click.
        /// </summary>
        private FormButton formButton1;

        #endregion


    }
}
