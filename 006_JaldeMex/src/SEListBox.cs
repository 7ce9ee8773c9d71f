/*
 * Provides a list box with a fixed font and colours plus a ReadOnly flag. The constructor sets the
 * colours through base because this class's BackColor, ForeColor and Font setters discard
 * assignments. When ReadOnly is true, the four mouse handlers below return without calling the
 * base, so the matching mouse events are not raised to this list box's subscribers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace JaldeMex
{
    public class SEListBox : System.Windows.Forms.ListBox
    {
        /// <summary>
        /// Backs ReadOnly; only the mouse handlers in this class read it.
        /// </summary>
        private Boolean _OverReadOnly;

        public SEListBox()
        {
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            base.BackColor = ZallanexColors.SEBackGround;
            base.ForeColor = ZallanexColors.SEText;
        }

        #region Overrides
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
            }
        }
        public Boolean ReadOnly
        {
            get
            {
                return _OverReadOnly;
            }
            set
            {
                _OverReadOnly = value;
            }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Skipping base.OnMouseClick means MouseClick is not raised. The flag has no effect on
        /// keyboard or other events.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (_OverReadOnly == true) return;
            base.OnMouseClick(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_OverReadOnly == true) return;
            base.OnMouseDown(e);
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (_OverReadOnly == true) return;
            base.OnMouseDoubleClick(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_OverReadOnly == true) return;
            base.OnMouseUp(e);
        }
        #endregion
    }
}
