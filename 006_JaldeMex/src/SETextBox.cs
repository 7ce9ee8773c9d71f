/*
 * The TextBox Modified flag marks an edit not yet reported, and every path that raises
 * OnValueChanged clears it first, so Enter or Tab followed by a focus loss reports once.
 * _ValueBeforeEdit is the restore point for Escape; it is refreshed when code assigns Text and
 * when focus arrives with no pending edit. Enter and Tab reuse OnValidated by setting a flag
 * around a direct call, which is how OnValidated tells a key-ended edit from an ordinary
 * validation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Text box in the brand colours that raises OnValueChanged when Enter or Tab ends an edit or
    /// when focus leaves after an edit, and OnEditCancelled (restoring the old text) on Escape.
    /// </summary>
    public class SETextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// These two flags are true only for the duration of the OnValidated call made from
        /// OnKeyPress.
        /// </summary>
        private Boolean _EnterPressed;
        private Boolean _TabPressed;
        private Boolean _OverReadOnly;
        private String _ValueBeforeEdit;

        public SETextBox()
        {
            this.SuspendLayout();
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            base.BackColor = ZallanexColors.SEBackGround;
            base.ForeColor = ZallanexColors.SEText;
            this.ResumeLayout();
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
        /// This hides the base ReadOnly and passes the value on to it, and OnKeyPress also drops
        /// typed characters.
        /// </summary>
        public new bool ReadOnly
        {
            get
            {
                return _OverReadOnly;
            }
            set
            {
                _OverReadOnly = value;
                // Passing the value to base makes the native box refuse edits as well.
                base.ReadOnly = value;
            }
        }
        public override String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Text set in code becomes the restore point, so Escape returns to the last value
                // assigned in code.
                _ValueBeforeEdit = value;
            }
        }
        #endregion
        #region Public Members
        public event System.EventHandler OnValueChanged;
        public event System.EventHandler OnEditCancelled;
        #endregion
        #region Protected Methods
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_OverReadOnly == true)
            {
                e.Handled = true;
                return;
            }
            // Enter is taken over only when AcceptsReturn is false; otherwise it falls through to
            // the base call and inserts a new line.
            if ((e.KeyChar == (Char)Keys.Return) && !this.AcceptsReturn)
            {
                _EnterPressed = true;
                // Calling OnValidated directly also raises the Validated event through the base
                // call, even though no focus change happened.
                this.OnValidated(new EventArgs());
                _EnterPressed = false;
                e.Handled = true;
            }
            else if (e.KeyChar == (Char)Keys.Tab)
            {
                _TabPressed = true;
                this.OnValidated(new EventArgs());
                _TabPressed = false;
                // Tab is not marked handled, so the base handling still runs after the report.
                base.OnKeyPress(e);
            }
            else if (e.KeyChar == (Char)Keys.Escape)
            {
                e.Handled = true;
                // base.Text bypasses the override so the restore point stays put, and Modified is
                // cleared so a later focus loss does not report the restored text; handlers of
                // OnEditCancelled receive null event args.
                base.Text = _ValueBeforeEdit;
                this.Modified = false;
                if (OnEditCancelled != null) OnEditCancelled(this, null);
            }
            else
            {
                base.OnKeyPress(e);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Typing and then clicking elsewhere reports the edit here, before base raises
            // LostFocus.
            if (this.Modified == true)
            {
                this.Modified = false;
                if (OnValueChanged != null) OnValueChanged(this, e);
            }
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Only when no edit is pending: refocusing after an unreported edit keeps the earlier
            // restore point, so Escape reverts across both visits.
            if (this.Modified == false)
            {
                _ValueBeforeEdit = this.Text;
            }
            base.OnGotFocus(e);
        }
        protected override void OnValidated(EventArgs e)
        {
            if (this.Modified == true)
            {
                // A regular validation with Modified set does nothing here; that edit is reported
                // by OnLostFocus instead.
                if ((_EnterPressed == true) || (_TabPressed == true))
                {
                    // Cleared first so that the focus change that follows does not report it again.
                    this.Modified = false;
                    if (OnValueChanged != null) OnValueChanged(this, e);
                }
            }
            base.OnValidated(e);
        }
        #endregion
    }
}
