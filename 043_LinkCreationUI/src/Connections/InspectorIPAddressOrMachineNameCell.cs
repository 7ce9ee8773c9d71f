/*
 * Keeps a connection parameter and its text box in step both ways: the parameter hooks copy Value
 * into the box, a reset empties it, and the box's value changes copy its text back, while the
 * read-only state follows the parameter's direction and lock.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace LinkCreationUI.Connections
{
    /// <summary>
    /// Edits a machine name or an IP address as text through SEIPAddressOrMachineNameBox. Every
    /// value change is written straight to the parameter.
    /// </summary>
    class InspectorIPAddressOrMachineNameCell : InspectorValueCell
    {
        private SEIPAddressOrMachineNameBox _SelectionCell;

        public InspectorIPAddressOrMachineNameCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
            : base(OwnerRow, ForParameter)
        {
            _SelectionCell = new SEIPAddressOrMachineNameBox();
            EditionControl = _SelectionCell;
            _SelectionCell.BorderStyle = BorderStyle.None;
            _SelectionCell.Validating += new CancelEventHandler(_SelectionCell_Validating);
            _SelectionCell.Validated += new EventHandler(_SelectionCell_Validated);
            _SelectionCell.OnValueChanged += new EventHandler(_SelectionCell_OnValueChanged);
        }

        /// <summary>
        /// Unsubscribes all three handlers before the base disposes, so the box keeps no link to
        /// this cell.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            _SelectionCell.OnValueChanged -= new EventHandler(_SelectionCell_OnValueChanged);
            _SelectionCell.Validating -= new CancelEventHandler(_SelectionCell_Validating);
            _SelectionCell.Validated -= new EventHandler(_SelectionCell_Validated);

            base.Dispose (disposing);
        }
        protected override void OnParameterSet()
        {
            _SelectionCell.Text = _Parameter.Value;
        }

        protected override void OnParameterReset()
        {
            // A reset shows an empty string, not null, in the box.
            _SelectionCell.Text = "";
        }

        protected override void OnParameterValueChanged()
        {
            // A value change reuses the set path, so the box shows the parameter's current Value.
            OnParameterSet();
        }

        protected override void OnParameterReadOnlyChanged()
        {
            OnParameterSettingsChanged();
        }

        protected override void OnParameterSettingsChanged()
        {
            // True for an output parameter or a locked one; OnParameterReadOnlyChanged runs this
            // same check.
            _SelectionCell.ReadOnly = (_Parameter.Direction == ParameterDirection.Out)||(_Parameter.Locked);
        }

        private void _SelectionCell_OnValueChanged(object sender, EventArgs e)
        {
            // The text goes to Value as typed, with no trimming or check here.
            _Parameter.Value = _SelectionCell.Text;
        }

        private void _SelectionCell_Validating(object sender, CancelEventArgs e)
        {
        }

        private void _SelectionCell_Validated(object sender, EventArgs e)
        {
        }
    }
}
