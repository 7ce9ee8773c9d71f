using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Check box in the brand colours with a soft read-only mode that swallows clicks; a click
    /// that changes the state raises OnValueChanged.
    /// </summary>
    public class SECheckBox : System.Windows.Forms.CheckBox
    {
        private Boolean _OverReadOnly;

        public SECheckBox()
        {
            base.BackColor = Color.Transparent;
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
        #region Public Members
        public event System.EventHandler OnValueChanged;
        #endregion
        #region Protected Methods
        protected override void OnClick(EventArgs e)
        {
            // Returning before the base call keeps the check state as it is.
            if (_OverReadOnly == true) return;
            base.OnClick(e);
            if (OnValueChanged != null) OnValueChanged(this, e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_OverReadOnly == true)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }
        #endregion
    }
}
