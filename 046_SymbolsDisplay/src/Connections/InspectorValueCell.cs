/*
 * Base for the row editors. It is a bordered control one row high that hosts a single editing
 * control, recolors itself from the parameter's state and forwards the parameter's events to four
 * abstract hooks. Subclasses create their control and assign EditionControl in their constructor;
 * the setter adds the control and applies the settings at once. The parameter's settings event
 * recolors the cell and then calls OnParameterSettingsChanged, while its value event calls
 * OnParameterValueChanged. When the control loads, the current value and settings are pushed into
 * the editor.
 */
using System;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
    abstract class InspectorValueCell : UserControl
    {
        protected InspectorRow _OwnerRow;
        /// <summary>
        /// Shared with subclasses, which read its state and write its Value.
        /// </summary>
        protected ConnectionParameter _Parameter;
        private Control _EditionControl;

        public InspectorValueCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
        {
            _OwnerRow = OwnerRow;
            _Parameter = ForParameter;
            Height = _OwnerRow.RowHeight;
            Dock = DockStyle.Top;
            Padding = new Padding(5, 0, 3, 0);
            Font = _OwnerRow.Font;
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = ZallanexColors.SEBackGround;
            ForeColor = ZallanexColors.SEOptionText;

            if (_Parameter != null)
            {
                // Both handlers are removed again in Dispose. Without that step, the parameter
                // would keep the disposed cell reachable and keep calling it.
                _Parameter.OnConnectionParameterSettingsChanged += new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
                _Parameter.OnConnectionParameterValueChanged += new ConnectionParameterEventHandler(WhenParameterValueChanged);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_Parameter != null)
            {
                _Parameter.OnConnectionParameterSettingsChanged -= new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
                _Parameter.OnConnectionParameterValueChanged -= new ConnectionParameterEventHandler(WhenParameterValueChanged);
            }
            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_EditionControl != null)
            {
                // Stretches the editor to the cell width and centers it vertically. For example, a
                // 26-pixel cell and a 20-pixel editor give Top = (26 - 20) / 2 = 3.
                _EditionControl.Width = Width;
                _EditionControl.Top = (Height - _EditionControl.Height) / 2;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The order matters for the combo box. The settings call refills its items, which
            // clears the selection, and the value call that follows reselects the parameter's
            // value.
            OnParameterSet();
            WhenParameterSettingsChanged(null);
            WhenParameterValueChanged(null);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Keeps the editor coloured like the cell, so the colours chosen in
            // WhenParameterSettingsChanged reach the editor as well.
            if (_EditionControl != null) _EditionControl.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (_EditionControl != null) _EditionControl.ForeColor = ForeColor;
        }

        protected virtual Control EditionControl
        {
            get
            { return _EditionControl; }
            set
            {
                _EditionControl = value;
                // Expects a non-null control. The settings pass at the end runs the subclass hook,
                // so the subclass's own field for the control has to be set before this
                // assignment.
                _EditionControl.Padding = new Padding(5, 0, 3, 0);
                Controls.Add(_EditionControl);
                WhenParameterSettingsChanged(null);
            }
        }

        private void WhenParameterValueChanged(ConnectionParameter Sender)
        {
            OnParameterValueChanged();
        }

        private void WhenParameterSettingsChanged(ConnectionParameter Sender)
        {
            // The read-only look takes precedence over the error look, which takes precedence over
            // the mandatory look. For example, an output parameter that is in error still gets the
            // plain read-only colours.
            if (_Parameter.Direction == ParameterDirection.Out || _Parameter.Locked)
            {
                BackColor = ZallanexColors.SEOptionBackGround;
                ForeColor = ZallanexColors.SEOptionText;
            }
            else
            {
                if (_Parameter.ParameterValueInError)
                {
                    BackColor = ZallanexColors.SEFushiaRed;
                    ForeColor = ZallanexColors.SEErrorText;
                }
                else
                {
                    if (_Parameter.Mandatory)
                    {
                        BackColor = ZallanexColors.SEBackGround;
                        ForeColor = ZallanexColors.SEGreen;

                    }
                    else
                    {
                        BackColor = ZallanexColors.SEBackGround;
                        ForeColor = ZallanexColors.SEOptionText;
                    }
                }
            }
            OnParameterSettingsChanged();
        }

        /// <summary>
        /// Called on load to show the parameter's current value.
        /// </summary>
        protected abstract void OnParameterSet();
        protected abstract void OnParameterReset();
        protected abstract void OnParameterValueChanged();
        protected abstract void OnParameterSettingsChanged();
    }
}
