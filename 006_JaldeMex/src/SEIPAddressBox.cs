/*
 * Provides a text box that accepts only dotted IPv4 addresses and reports committed edits through
 * OnValueChanged. An entry is valid when it has exactly four '.'-separated parts, each parsing as
 * an unsigned number no larger than 255. OnValidating enforces this by marking the box in error
 * and cancelling, and TextIsValidAddress repeats the same test wherever an edit is committed. An
 * edit is committed by Enter or Tab, which call OnValidated with a flag set, or by losing focus.
 * Escape puts back the value held in _ValueBeforeEdit and raises OnEditCancelled. The error state
 * swaps the background between the error colour and _BackGroundActiveColor.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    public class SEIPAddressBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// _EnterPressed and _TabPressed are true only while OnKeyPress calls OnValidated, which
        /// tells it a key commit is in progress.
        /// </summary>
        private Boolean _EnterPressed;
        private Boolean _TabPressed;
        /// <summary>
        /// Mirror of ReadOnly that OnKeyPress checks before swallowing keys.
        /// </summary>
        private Boolean _OverReadOnly;
        /// <summary>
        /// Background to restore when the error state clears. It is kept apart from base.BackColor
        /// because base.BackColor holds the error colour while InError is true.
        /// </summary>
        private Color _BackGroundActiveColor;
        private Boolean _InError;
        /// <summary>
        /// Text to restore on Escape. It is taken on focus-in when there is no pending edit, and on
        /// each Text assignment made outside the error state.
        /// </summary>
        private String _ValueBeforeEdit;

        public SEIPAddressBox()
        {
            this.SuspendLayout();
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _BackGroundActiveColor = ZallanexColors.SEBackGround;
            base.BackColor = _BackGroundActiveColor;
            base.ForeColor = ZallanexColors.SEText;
            this.ResumeLayout();
        }

        #region Overrides

        /// <summary>
        /// Font assignments are discarded, so the box keeps the base font.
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
                // Colours set during an error are shown but not remembered, so clearing the error
                // returns to the last colour set outside it.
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
                // Only values set while not in error become the Escape target.
                if (!_InError) _ValueBeforeEdit = value;
            }
        }
        #endregion
        #region Public Members
        public event System.EventHandler OnValueChanged;
        public event System.EventHandler OnEditCancelled;
        #endregion
        #region Protected Props
        /// <summary>
        /// Changes the background only on a real transition, so setting the same value again does
        /// nothing.
        /// </summary>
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
        /// Read-only mode swallows every character. Enter and Tab commit through OnValidated with
        /// their flag set, so it raises OnValueChanged for a valid modified entry. This path does
        /// not run OnValidating, so an invalid entry is neither reported nor marked in error here.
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

                // Enter is consumed, and focus then moves to the first control in the form's
                // Controls collection, so the box loses focus after the commit.
                e.Handled = true;
                Form MyForm = this.FindForm();
                MyForm.ActiveControl = MyForm.Controls[0];

            }
            else if (e.KeyChar == (Char)Keys.Tab)
            {
                _TabPressed = true;
                this.OnValidated(new EventArgs());
                _TabPressed = false;
                // Unlike Enter, Tab is handed to the base after the commit.
                base.OnKeyPress(e);

            }
            else if (e.KeyChar == (Char)Keys.Escape)
            {
                // Escape is consumed so the base text box does not act on it.
                e.Handled = true;
                base.Text = _ValueBeforeEdit;
                if (OnEditCancelled != null) OnEditCancelled(this, null);
            }
            else
            {
                base.OnKeyPress(e);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Clearing Modified before raising the event means the same edit is not reported again
            // on the next focus change.
            // Only a valid entry is reported here; an invalid one is left for OnValidating.
            if (this.Modified == true && TextIsValidAddress())
            {
                this.Modified = false;
                InError = false;
                if (OnValueChanged != null) OnValueChanged(this, e);
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Takes the Escape snapshot only when there is no pending edit, so leaving and re-entering
        /// mid-edit keeps the value from before the edit started.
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
        /// The flags decide the path. From Enter or Tab, a valid modified entry clears Modified and
        /// the error and raises OnValueChanged, and base.OnValidated is skipped so no Validated
        /// event is raised for a key commit. From normal focus validation, only the base runs.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            if (this.Modified == true && TextIsValidAddress())
            {
                if ((_EnterPressed == true) || (_TabPressed == true))
                {
                    this.Modified = false;
                    InError = false;
                    if (OnValueChanged != null) OnValueChanged(this, e);
                }
            }
            if ((_EnterPressed == false) && (_TabPressed == false)) base.OnValidated(e);
        }
       
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);
            if (this.Modified == true)
            {
                if (!String.IsNullOrWhiteSpace(this.Text))
                {
                    //make sure it is 4 numbers seperated by a .
                    // and all numbers must be in the range 0-255

                    String[] Numbers = this.Text.Split('.');
                    if (Numbers.Length == 4)
                    {
                        ushort TempVal;
                        foreach(String Num in Numbers)
                        {
                            // A part that does not parse, such as the empty part in "10..0.1",
                            // fails here.
                            if (ushort.TryParse(Num,out TempVal))
                            {
                                if (TempVal > 255)
                                {
                                    InError = true;
                                    e.Cancel = true;
                                    return;
                                }
                            }
                            else
                            {
                                InError = true;
                                e.Cancel = true;
                                return;
                            }
                        }
                        //If we get here all is good
                        InError = false;
                        return;

                    }
                    else
                    {
                        InError = true;
                        e.Cancel = true;
                        return;
                    }


                   
                }
                else
                {
                    InError = true;
                    e.Cancel = true;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Applies the same rule as OnValidating without changing any state. Empty text splits into
        /// one part and fails the length check.
        /// </summary>
        private Boolean TextIsValidAddress()
        {
            String[] Numbers = this.Text.Split('.');
            if (Numbers.Length != 4) return false;
            ushort TempVal;
            foreach (String Num in Numbers)
            {
                if (!ushort.TryParse(Num, out TempVal) || TempVal > 255) return false;
            }
            return true;
        }
        #endregion
    }
}
