/*
 * Combines a label docked on the left and an SETextBox filling the rest into one control. Text,
 * ReadOnly and AcceptsReturn pass straight to the text box, and LabelText goes to the label. The
 * text box's OnValueChanged and OnEditCancelled are re-raised from this control with the text box
 * as sender. The label's height is set to the container's height on every resize and whenever
 * LabelText changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Authentication;
using System.Drawing;

namespace JaldeMex
{
    public class SELabelTextBox : ContainerControl
    {
        /// <summary>
        /// Child controls created in the constructor and held in this container's Controls.
        /// </summary>
        private SETextBox _UIText;
        private SELabel _UILabel;

        public SELabelTextBox()
        {
            this.SuspendLayout();
            base.BackColor = ZallanexColors.SEBackGround;
            base.ForeColor = ZallanexColors.SEText;
            
            _UIText = new SETextBox();
            _UILabel = new SELabel();
            _UILabel.Location = new Point(0,0);
            _UILabel.Dock = DockStyle.Left;
            _UILabel.AutoSize = true;
            _UILabel.BackColor = ZallanexColors.SEOptionBackGround;
            _UILabel.ForeColor = ZallanexColors.SEGreenLevel2;
            _UILabel.TextAlign = ContentAlignment.MiddleLeft;
            _UIText.Dock = DockStyle.Fill;
            // These handlers forward the inner events outward; see the two methods at the end.
            _UIText.OnValueChanged +=new EventHandler(_UIText_OnValueChanged);
            _UIText.OnEditCancelled += new EventHandler(_UIText_OnEditCancelled);
            // The filling text box is added before the left-docked label, so the label claims its
            // strip first and the text box takes what remains.
            this.Controls.Add(_UIText);
            this.Controls.Add(_UILabel);
            this.ResumeLayout();
        }

        #region Overrides

        /// <summary>
        /// Font assignments are discarded.
        /// </summary>
        [Category("=S= Custom")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
            }
        }
        [Category("=S= Custom")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }
        [Category("=S= Custom")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
        #endregion
        #region Public Members
        public Boolean AcceptsReturn
        {
            get
            {
                return _UIText.AcceptsReturn;
            }
            set
            {
                _UIText.AcceptsReturn = value;
            }
        }

        public Boolean ReadOnly
        {
            get
            {
                return _UIText.ReadOnly;
            }
            set
            {
                _UIText.ReadOnly = value;
            }
        }

        public String LabelText
        {
            get
            {
                return _UILabel.Text;
            }
            set
            {
                // While AutoSize is on, assigning the text sizes the label to it. The width is
                // then captured and kept with AutoSize off, so the height can be set to the
                // container's height.
                _UILabel.Text = value;
                this.SuspendLayout();
                Int32 Width = _UILabel.Width;
                _UILabel.AutoSize = false;
                _UILabel.Height = this.Height;
                _UILabel.Width = Width;
                this.ResumeLayout();
            }
        }
        public override String Text
        {
            get
            {
                return _UIText.Text;
            }
            set
            {
                _UIText.Text = value;
            }
        }

        public event System.EventHandler OnValueChanged;
        public event System.EventHandler OnEditCancelled;
        #endregion

        /// <summary>
        /// The label's height follows the container; the text box fills the rest through docking.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _UILabel.Height = this.Height;
           
        }

        /// <summary>
        /// The inner text box is passed on as sender rather than this control, so handlers that
        /// cast sender receive the SETextBox.
        /// </summary>
        private void _UIText_OnEditCancelled(object sender, EventArgs e)
        {
            if (OnEditCancelled != null) OnEditCancelled(sender, e);
        }
        private void _UIText_OnValueChanged(object sender, EventArgs e)
        {
            if (OnValueChanged != null) OnValueChanged(sender, e);
        }
    }
}
