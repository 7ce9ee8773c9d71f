using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TortaTor.TabManagement
{
    /// <summary>
    /// Caption strip of the borderless main window: it shows the window text and the project file
    /// name, and dragging it moves the form. The form buttons are docked on its right.
    /// </summary>
    public class HeaderMovePanel : Panel
    {
        private bool _DisplayActive;
        private string _FileName;
        private bool _MoveInProgress;
        private Point _ClickLocation;

        public HeaderMovePanel()
        {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Shows the caption in the active caption colour when true, in the panel's text colour otherwise.
        /// </summary>
        public bool DisplayActive
        {
            get { return _DisplayActive; }
            set { _DisplayActive = value; Invalidate(); }
        }

        /// <summary>
        /// Full path of the project file; the caption shows only its name.
        /// </summary>
        [DefaultValue(null)]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; Invalidate(); }
        }

        /// <summary>
        /// The full file name, for the tooltip of the header.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToolTipText
        {
            get { return String.IsNullOrEmpty(_FileName) ? Text : _FileName; }
        }

        /// <summary>
        /// The caption: the window text followed by the project file name.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Caption
        {
            get
            {
                if (String.IsNullOrEmpty(_FileName)) return Text;
                string ShortName = Path.GetFileName(_FileName);
                return String.IsNullOrEmpty(Text) ? ShortName : Text + " - " + ShortName;
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color TextColor = _DisplayActive ? SystemColors.ActiveCaptionText : this.ForeColor;
            TextRenderer.DrawText(e.Graphics, Caption, this.Font, new Rectangle(4, 0, Width - 8, Height), TextColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Capture = true;
                _ClickLocation = e.Location;
                _MoveInProgress = true;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Form Owner = this.FindForm();
            if (_MoveInProgress && (Owner != null) && (Owner.WindowState == FormWindowState.Normal))
            {
                Owner.Location = new Point(Owner.Location.X + e.X - _ClickLocation.X, Owner.Location.Y + e.Y - _ClickLocation.Y);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Capture = false;
            _MoveInProgress = false;
            base.OnMouseUp(e);
        }

    }
}
