/*
 * A ComboBox in the brand colours with a soft read-only mode built on a saved index.
 * _ReadOnlyIndex follows SelectedIndex while the box is editable and is frozen when ReadOnly is
 * set; while read-only the list is closed as it opens, keys are swallowed, and a committed user
 * selection is put back to the saved index. OnValueChanged is raised only from
 * SelectionChangeCommitted, which WinForms raises for user changes, so setting SelectedIndex in
 * code does not raise it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Combo box in the brand colours with a soft read-only mode that keeps the list closed and
    /// the selection fixed; OnValueChanged follows each selection the user makes.
    /// </summary>
    public class SEComboBox : System.Windows.Forms.ComboBox
    {
        private Boolean _OverReadOnly;
        /// <summary>
        /// -1 means no selection; restoring it clears the selection.
        /// </summary>
        private Int32 _ReadOnlyIndex = -1;

        public SEComboBox()
        {
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
            // Assignments are discarded, so the control keeps its inherited font.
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
        /// <summary>
        /// While set, the drop-down does not open and a selection the user makes is put back.
        /// </summary>
        public Boolean ReadOnly
        {
            get
            {
                return _OverReadOnly;
            }
            set
            {
                _OverReadOnly = value;
                // The current selection is saved whenever ReadOnly is assigned, on or off.
                _ReadOnlyIndex = this.SelectedIndex;
            }
        }
        #endregion
        #region Public Members
        public event System.EventHandler OnValueChanged;
        #endregion
        #region Protected Methods
        protected override void OnDropDown(EventArgs e)
        {
            if (_OverReadOnly == true)
            {
                this.DroppedDown = false;
                return;
            }
            base.OnDropDown(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_OverReadOnly == true)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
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
        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            if (_OverReadOnly == true)
            {
                // This assignment raises OnSelectedIndexChanged, which leaves _ReadOnlyIndex alone
                // because read-only is still set.
                this.SelectedIndex = _ReadOnlyIndex;
                return;
            }
            base.OnSelectionChangeCommitted(e);
            if (OnValueChanged != null) OnValueChanged(this, e);
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // While read-only the saved index stays at the value taken when ReadOnly was set, even
            // if code changes the selection meanwhile.
            if (!_OverReadOnly) _ReadOnlyIndex = this.SelectedIndex;
            base.OnSelectedIndexChanged(e);
        }
        #endregion
    }
}
