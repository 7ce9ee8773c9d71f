/*
 * Shows an inline editor that inserts itself into the parent of an associated control, just below
 * that control, and lets the user enter either a single value with a comment or a range. Callers
 * set Ranges first, then optionally SimpleValue or SimpleRange to edit an existing item. Without
 * either, the editor is in creation mode and the checkbox switches between the value and range
 * panels. Ok checks the value text against the range's data type, builds a SimpleValue, detaches
 * the editor and raises OnClose. Cancel only detaches and raises OnClose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using JaldeMex;
using Utility = JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay.SpecificControls
{
    #region RangeAllowedValueEditor
    public partial class RangeAllowedValueEditor : UserControl
    {
        #region Private members

        RangeDefinition _Ranges = null;
        /// <summary>
        /// Stays true until SimpleValue or SimpleRange is assigned. Only in creation mode does Ok
        /// build a new SimpleValue from the text boxes.
        /// </summary>
        bool _Creation = true;
        bool _ValidationResult = true;
        bool _EditAsSimpleValue = false;
        bool _EditAsSimpleRange = false;
        SimpleValue _SimpleValue = null;
        SimpleRange _SimpleRange = null;
        Control _AssociatedTo = null;
        #endregion Private members

        #region Construction

        public RangeAllowedValueEditor(Control AssociatedTo)
        {
            this._AssociatedTo = AssociatedTo;
            this.SuspendLayout();
            InitializeComponent();
            // The height counts the range panel, not the value panel, so either panel fits once it
            // is docked to fill.
            this.Height = UIValueTypeSelector.Height + this.UISimpleRangeView.Height + this.UIButtonPanel.Height;
            this.Left = _AssociatedTo.Left;
            this.Top = _AssociatedTo.Top + _AssociatedTo.Height + 5;
            this.Width = _AssociatedTo.Width;
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            _AssociatedTo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // RemoveThisControl subtracts this same amount (Height + 10), so the editor's height
            // must not change between the two calls or the parent ends up resized wrongly.
            _AssociatedTo.Parent.Height += (this.Height + 10);
            _AssociatedTo.Parent.Controls.Add(this);
            UISimpleValueView.Dock = DockStyle.Fill;
            UISimpleRangeView.Visible = false;
            UISimpleRangeView.Dock = DockStyle.Fill;
            UIRangeType.SelectedIndex = 0;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Construction

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RangeDefinition Ranges
        {
            get { return _Ranges; }
            set { _Ranges = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SimpleValue SimpleValue
        {
            get { return _SimpleValue; }
            set
            {
                // Only the first assignment to SimpleValue or SimpleRange takes effect. After
                // that, or after the checkbox has been toggled, both flags block any later
                // assignment.
                if ((!_EditAsSimpleValue) && (!_EditAsSimpleRange))
                {
                    _SimpleValue = value;
                    UIValueTypeSelector.Visible = false;
                    _EditAsSimpleValue = true;
                    _Creation = false;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SimpleRange SimpleRange
        {
            get { return _SimpleRange; }
            set
            {
                if ((!_EditAsSimpleValue) && (!_EditAsSimpleRange))
                {
                    _SimpleRange = value;
                    UIValueTypeSelector.Visible = false;
                    UISimpleValueView.Visible = false;
                    UISimpleRangeView.Visible = true;
                    _EditAsSimpleRange = true;
                    _Creation = false;
                }
            }
        }
        #endregion Properties

        #region Events
        public event EventHandler OnClose = null;
        #endregion Events

        #region Private functions

        bool ValidationResult
        {
            get { return _ValidationResult; }
            set
            {
                _ValidationResult = value;
                // Ok is usable only while the last validation succeeded.
                UIOk.Enabled = _ValidationResult;
            }
        }

        /// <summary>
        /// Undoes the constructor: shrinks the parent and restores the associated control's bottom
        /// anchor. Both Ok and Cancel call it, so it runs once per close.
        /// </summary>
        public void RemoveThisControl()
        {
            _AssociatedTo.Parent.Height -= (this.Height + 10);
            _AssociatedTo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            _AssociatedTo.Parent.Controls.Remove(this);
        }
        #endregion Private functions

        #region callback functions

        private void UIValueTypeSelector_CheckedChanged(object sender, EventArgs e)
        {
            UISimpleValueView.Visible = !UIValueTypeSelector.Checked;
            // The edit flags mirror the visible panel. Toggling the checkbox therefore also blocks
            // later SimpleValue or SimpleRange assignments.
            this._EditAsSimpleValue = UISimpleValueView.Visible;
            UISimpleRangeView.Visible = UIValueTypeSelector.Checked;
            this._EditAsSimpleRange = UISimpleRangeView.Visible;
        }

        private void UICancel_Click(object sender, EventArgs e)
        {
            RemoveThisControl();
            if (OnClose != null)
            {
                // OnClose receives null event arguments. Handlers read the result from the
                // SimpleValue property.
                OnClose(this, null);
            }
        }

        private void UIOk_Click(object sender, EventArgs e)
        {
            if ((!this._EditAsSimpleRange) && (this._Creation))
            {
                // Validation is run again here, so text that never raised Validated still gets
                // checked before conversion.
                UISimpleValue_Validated(UISimpleValue, EventArgs.Empty);
                if (!ValidationResult)
                {
                    return;
                }
                MultiLanguageString tmpS = new MultiLanguageString(1);
                // The text has just been checked against the data type, so this conversion
                // succeeds.
                dynamic tmpDyn = Utility.Utilities.MakeValueForType(UISimpleValue.Text, _Ranges.RangeValueDataType);
                // The comment is stored only under the "EN-en" key of a one-entry
                // MultiLanguageString.
                tmpS.SetString(UISimpleValueComment.Text, "EN-en");
                _SimpleValue = new SimpleValue(_Ranges, tmpDyn, tmpS);
            }
            RemoveThisControl();
            if (OnClose != null)
            {
                OnClose(this, null);
            }
        }

        private void UISimpleValue_Validated(object sender, EventArgs e)
        {
            try
            {
                // Converts only to test it; the result is discarded. If Ranges is unset, the null
                // access throws inside the try and the value is reported invalid.
                Utility.Utilities.MakeValueForType(UISimpleValue.Text, _Ranges.RangeValueDataType);
                ValidationResult = true;
                errorProvider1.SetError(sender as Control, string.Empty);
            }
            catch
            {
                ValidationResult = false;
                // Any exception marks the value invalid, which disables Ok and shows the error on
                // the sender, the value text box.
                errorProvider1.SetError(sender as Control, "Value not valid regarding dataType");
            }
        }

        private void UISimpleValueComment_Validated(object sender, EventArgs e)
        {
        }
        #endregion callback functions
    }
    #endregion RangeAllowedValueEditor
}
