/*
 * Provides a masked text box with a fixed font and reports edits through OnValueChanged. Enter and
 * Tab call OnValidated with a flag set, which raises OnValueChanged when the text was modified;
 * losing focus does the same. Escape raises OnEditCancelled without changing the text, and this
 * class adds no check of the entry.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    public class SEMaskedTextBox : System.Windows.Forms.MaskedTextBox
    {
        /// <summary>
        /// _EnterPressed and _TabPressed are true only while OnKeyPress calls OnValidated, marking
        /// the call as a key commit.
        /// </summary>
        private Boolean _EnterPressed;
        private Boolean _TabPressed;
        /// <summary>
        /// Mirror of ReadOnly that OnKeyPress reads.
        /// </summary>
        private Boolean _OverReadOnly;
        

        public SEMaskedTextBox()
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
        public new bool ReadOnly
        {
            get
            {
                return _OverReadOnly;
            }
            set
            {
                _OverReadOnly = value;
                base.ReadOnly = value;
            }
        }
        #endregion
        #region Public Members
        public event System.EventHandler OnValueChanged;
        public event System.EventHandler OnEditCancelled;
        #endregion
        #region Protected Methods
        /// <summary>
        /// Read-only mode swallows every character. Enter is consumed and then moves focus to the
        /// form's first control. Tab commits and is still passed to the base, and other keys go
        /// straight to the base.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_OverReadOnly == true)
            {
                e.Handled = true;
                return;
            }
            if (e.KeyChar == (Char)Keys.Return)
            {
                _EnterPressed = true;
                this.OnValidated(new EventArgs());
                _EnterPressed = false;
                e.Handled = true;
                Form MyForm = this.FindForm();
                MyForm.ActiveControl = MyForm.Controls[0];

            }
            else if (e.KeyChar == (Char)Keys.Tab)
            {
                _TabPressed = true;
                this.OnValidated(new EventArgs());
                _TabPressed = false;
                base.OnKeyPress(e);

            }
            else if (e.KeyChar == (Char)Keys.Escape)
            {
                // The text is left as typed; only the event is raised.
                e.Handled = true;
                if (OnEditCancelled != null) OnEditCancelled(this, null);
            }
            else
            {
                base.OnKeyPress(e);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Modified is cleared first, so the same edit is not reported again on the next focus
            // change.
            if (this.Modified == true)
            {
                this.Modified = false;
                if (OnValueChanged != null) OnValueChanged(this, e);
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Raises OnValueChanged only for a key commit of modified text, clearing Modified first so
        /// the same edit is not reported again. Unlike the address boxes, base.OnValidated always
        /// runs here, so the Validated event is also raised for Enter and Tab.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            if (this.Modified == true)
            {
                if ((_EnterPressed == true) || (_TabPressed == true))
                {
                    this.Modified = false;
                    if (OnValueChanged != null) OnValueChanged(this, e);
                }
            }
            base.OnValidated(e);
        }
        #endregion
    }
}
