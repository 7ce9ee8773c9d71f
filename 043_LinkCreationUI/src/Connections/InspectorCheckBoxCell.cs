/*
 * Shows a boolean connection parameter as a flat check box that stores its state in the
 * parameter's text Value as "true" or "false": the parameter hooks push Value into the box, and
 * the box's CheckedChanged handler pushes the new state back.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace LinkCreationUI.Connections
{
    class InspectorCheckBoxCell : InspectorValueCell
    {
        private SECheckBox _SelectionCell;

        public InspectorCheckBoxCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
            : base(OwnerRow, ForParameter)
        {
            _SelectionCell = new SECheckBox();
            EditionControl = _SelectionCell;
            _SelectionCell.FlatStyle = FlatStyle.Flat;
            _SelectionCell.CheckedChanged += new EventHandler(_SelectionCell_CheckStateChanged);
        }

        protected override void Dispose(bool disposing)
        {
            _SelectionCell.CheckedChanged -= new EventHandler(_SelectionCell_CheckStateChanged);
            base.Dispose(disposing);
        }

        protected override void OnParameterSet()
        {
            OnParameterValueChanged();
        }

        protected override void OnParameterReset()
        {
            OnParameterValueChanged();
        }

        protected override void OnParameterValueChanged()
        {
            // Only the exact, case-sensitive text "true" checks the box; "True", null or any other
            // text unchecks it, and if that flips the box the handler writes "false" back to the
            // parameter.
            _SelectionCell.Checked = (_Parameter.Value == "true");
        }

        protected override void OnParameterReadOnlyChanged()
        {
            OnParameterSettingsChanged();
        }

        protected override void OnParameterSettingsChanged()
        {
            // Output parameters and locked ones can't be edited.
            _SelectionCell.ReadOnly = (_Parameter.Direction == ParameterDirection.Out)||(_Parameter.Locked);
        }

        private void _SelectionCell_CheckStateChanged(object sender, EventArgs e)
        {
            if (_SelectionCell.Checked) _Parameter.Value = "true";
            else _Parameter.Value = "false";
        }
    }
}
