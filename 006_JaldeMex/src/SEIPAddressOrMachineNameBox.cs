/*
 * Provides a text box that accepts either a dotted IPv4 address or a machine name and reports
 * committed edits through OnValueChanged. IsValidEntry decides which rule applies, and its result
 * drives the error state, which swaps the background between the error colour and
 * _BackGroundActiveColor. Enter and Tab first run OnValidating themselves and commit through
 * OnValidated only when it does not cancel; losing focus also commits a valid modified entry.
 * Escape restores the value captured in _ValueBeforeEdit, recomputes the error state for it and
 * raises OnEditCancelled. Any Text assignment from code also recomputes the error state.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    public class SEIPAddressOrMachineNameBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// _EnterPressed and _TabPressed are true only while OnKeyPress calls OnValidated, so it
        /// knows the call is a key commit.
        /// </summary>
        private Boolean _EnterPressed;
        private Boolean _TabPressed;
        private Boolean _OverReadOnly;
        /// <summary>
        /// Colour restored when the error clears; base.BackColor holds the error colour in the
        /// meantime.
        /// </summary>
        private Color _BackGroundActiveColor;
        private Boolean _InError;
        /// <summary>
        /// Escape target, taken on focus-in when there is no pending edit and on Text assignments
        /// made while not in error.
        /// </summary>
        private String _ValueBeforeEdit;

        public SEIPAddressOrMachineNameBox()
        {
            this.SuspendLayout();
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _BackGroundActiveColor = ZallanexColors.SEBackGround;
            base.BackColor = _BackGroundActiveColor;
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
                // Colours set during an error are displayed but not remembered for when it clears.
                if (!_InError) _BackGroundActiveColor = value;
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
        public override String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // This check sees the error state from before this assignment, because InError is
                // recomputed only afterwards.
                if (!_InError) _ValueBeforeEdit = value;
                // This goes through the InError property, so the background colour is updated to
                // match.
                InError = !IsValidEntry(value);
            }
        }
        #endregion
        #region Public Members
        public event System.EventHandler OnValueChanged;
        public event System.EventHandler OnEditCancelled;
        #endregion
        #region Protected Props
        protected Boolean InError
        {
            get
            {
                return _InError;
            }
            set
            {
                if (_InError != value)
                {
                    _InError = value;
                    if (_InError)
                    {
                        base.BackColor = ZallanexColors.SEError;
                    }
                    else
                    {
                        base.BackColor = _BackGroundActiveColor;
                    }
                }
            }
        }
        
        #endregion
        #region Protected Methods
        /// <summary>
        /// Read-only mode swallows all characters. Enter and Tab validate first with a fresh
        /// CancelEventArgs, which also raises the Validating event; an accepted entry is then
        /// committed through OnValidated with the matching flag set.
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
                CancelEventArgs myDataExchangeCancel = new CancelEventArgs(false);
                this.OnValidating(myDataExchangeCancel);
                if (myDataExchangeCancel.Cancel == false)
                {
                    _EnterPressed = true;
                    this.OnValidated(new EventArgs());
                    _EnterPressed = false;
                    // After a successful Enter, focus moves to the first control in the form's
                    // Controls collection.
                    Form MyForm = this.FindForm();
                    MyForm.ActiveControl = MyForm.Controls[0];
                }
                else
                {
                    _InError = true;
                }
                // Enter is consumed whether or not the entry was accepted.
                e.Handled = true;
               

            }
            else if (e.KeyChar == (Char)Keys.Tab)
            {
                CancelEventArgs myDataExchangeCancel = new CancelEventArgs(false);
                this.OnValidating(myDataExchangeCancel);
                if (myDataExchangeCancel.Cancel == false)
                {
                    _TabPressed = true;
                    this.OnValidated(new EventArgs());
                    _TabPressed = false;
                    // Only an accepted entry lets Tab through to the base; a rejected entry does
                    // not pass Tab on.
                    base.OnKeyPress(e);
                }
                else
                {
                    _InError = true;
                }

            }
            else if (e.KeyChar == (Char)Keys.Escape)
            {
                e.Handled = true;
                base.Text = _ValueBeforeEdit;
                // Recomputed because the restored value may differ in validity from the text being
                // abandoned, and the background has to match it.
                InError = !IsValidEntry(_ValueBeforeEdit);
                if (OnEditCancelled != null) OnEditCancelled(this, null);
            }
            else
            {
                base.OnKeyPress(e);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Only a valid entry is reported here; an invalid one is left for OnValidating.
            if (this.Modified == true && !String.IsNullOrWhiteSpace(this.Text) && IsValidEntry(this.Text))
            {
                this.Modified = false;
                InError = false;
                if (OnValueChanged != null) OnValueChanged(this, e);
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Keeps the snapshot from before an edit if focus returns while that edit is still
        /// pending.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.Modified == false)
            {
                _ValueBeforeEdit = this.Text;
            }

            base.OnGotFocus(e);
        }
        /// <summary>
        /// Validity is not rechecked here, because the Enter and Tab paths reach this method only
        /// after OnValidating has accepted the entry and cleared the error. base.OnValidated is
        /// skipped during a key commit, so the Validated event is raised only on the normal
        /// validation path.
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
            if ((_EnterPressed == false) && (_TabPressed == false)) base.OnValidated(e);
        }
       
        /// <summary>
        /// The base runs first so Validating subscribers see the event before the check. Only
        /// modified text is checked. Blank or whitespace-only text is rejected even though
        /// IsValidEntry would accept it.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);
            if (this.Modified == true)
            {
                if (!String.IsNullOrWhiteSpace(this.Text))
                {
                    if (!IsValidEntry(this.Text))
                    {
                        InError = true;
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        //If we get here all is good
                        InError = false;
                        return;
                    }
                }
                else
                {
                    InError = true;
                    e.Cancel = true;
                }
            }
        }

        private Boolean IsValidEntry(String TheEntry)
        {
            int LocationOfDot = (TheEntry ?? String.Empty).IndexOf(".");
            int TempNum;
            //if there is a dot on this string and first letter is a number then assume an IP address
            if ((LocationOfDot > 0) && (Int32.TryParse(this.Text.Substring(0, LocationOfDot), out TempNum))) // is IP address
            {

                String[] Numbers = this.Text.Split('.');
                if (Numbers.Length == 4)
                {
                    ushort TempVal;
                    foreach (String Num in Numbers)
                    {
                        if (ushort.TryParse(Num, out TempVal))
                        {
                            if (TempVal > 255)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
