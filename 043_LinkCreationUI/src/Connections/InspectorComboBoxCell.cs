/*
 * Edits a parameter that takes one of a list of values through a flat combo box: the items come
 * from the parameter's ValueList, the selection follows the parameter's Value, and the user's
 * choice is written back as its string.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace LinkCreationUI.Connections
{
    class InspectorComboBoxCell : InspectorValueCell
    {
        private SEComboBox _SelectionCell;

        public InspectorComboBoxCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
            : base(OwnerRow, ForParameter)
        {
            _SelectionCell = new SEComboBox();
            EditionControl = _SelectionCell;
            _SelectionCell.FlatStyle = FlatStyle.Flat;
            // Each item is as tall as the owning row.
            _SelectionCell.ItemHeight = _OwnerRow.RowHeight;
            _SelectionCell.SelectedIndexChanged += new EventHandler(_SelectionCell_SelectedIndexChanged);
        }

        protected override void Dispose(bool disposing)
        {
            _SelectionCell.SelectedIndexChanged -= new EventHandler(_SelectionCell_SelectedIndexChanged);
            base.Dispose(disposing);
        }

        protected override void OnParameterSet()
        {
            _SelectionCell.SelectedItem = _Parameter.Value;
        }

        protected override void OnParameterReset()
        {
            // Clearing the items as well as the selection leaves an empty box until FillValues
            // runs again.
            _SelectionCell.Items.Clear();
            _SelectionCell.SelectedItem = null;
        }

        protected override void OnParameterValueChanged()
        {
            _SelectionCell.SelectedItem = _Parameter.Value;
        }

        protected override void OnParameterReadOnlyChanged()
        {
            OnParameterSettingsChanged();
        }

        protected override void OnParameterSettingsChanged()
        {
            // Read-only for output or locked parameters; every settings change, read-only changes
            // included, also rebuilds the item list from ValueList.
            _SelectionCell.ReadOnly = (_Parameter.Direction == ParameterDirection.Out)||(_Parameter.Locked);
            FillValues();
        }

        private void _SelectionCell_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, as after the items are cleared, is not written to the parameter,
            // so emptying the list leaves its Value as it was.
            if (_SelectionCell.SelectedItem != null)
                _Parameter.Value = _SelectionCell.SelectedItem.ToString();
        }

        private void FillValues()
        {
            _SelectionCell.Items.Clear();
            foreach (string s in _Parameter.ValueList) _SelectionCell.Items.Add(s);
        }
    }
}
