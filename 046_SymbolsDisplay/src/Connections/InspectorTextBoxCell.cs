/*
 * Edits a parameter as free text and serves every parameter type that InspectorRow does not map to
 * another editor. The text and the parameter value are copied in both directions on change.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
    class InspectorTextBoxCell : InspectorValueCell
    {
        private SETextBox _SelectionCell;

        public InspectorTextBoxCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
            : base(OwnerRow, ForParameter)
        {
            _SelectionCell = new SETextBox();
            // Assigned after _SelectionCell exists, because the setter runs
            // OnParameterSettingsChanged, which sets the box's ReadOnly.
            EditionControl = _SelectionCell;
            _SelectionCell.BorderStyle = BorderStyle.None;
            _SelectionCell.OnValueChanged += new EventHandler(_SelectionCell_OnValueChanged);
        }

        protected override void Dispose(bool disposing)
        {
            _SelectionCell.OnValueChanged -= new EventHandler(_SelectionCell_OnValueChanged);
            base.Dispose(disposing);
        }

        protected override void OnParameterSet()
        {
            _SelectionCell.Text = _Parameter.Value;
        }

        protected override void OnParameterReset()
        {
            // A reset only clears the shown text.
            _SelectionCell.Text = "";
        }

        protected override void OnParameterValueChanged()
        {
            // A value change reloads the text in the same way as the first display.
            OnParameterSet();
        }

        protected override void OnParameterSettingsChanged()
        {
            // Output or locked parameters cannot be edited.
            _SelectionCell.ReadOnly = (_Parameter.Direction == ParameterDirection.Out)||(_Parameter.Locked);
        }

        private void _SelectionCell_OnValueChanged(object sender, EventArgs e)
        {
            // Every reported change is written back at once, with no validation here.
            _Parameter.Value = _SelectionCell.Text;
        }
    }
}
