/*
 * Text-box editor for a connection parameter: the text shows the parameter's Value, each reported
 * edit is written back to Value, and the box becomes read-only when the parameter is read-only, an
 * output, or locked.
 */
using System;
using JaldeMex.SymbolSharing;
using System.Windows.Forms;

namespace LinkCreationUI.Connections
{
  class InspectorTextBoxCell : InspectorValueCell
  {

    private JaldeMex.SETextBox _SelectionCell;
    private bool _LastLockedState;

    public InspectorTextBoxCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
      : base(OwnerRow, ForParameter)
    {
      _SelectionCell = new JaldeMex.SETextBox();
      // Assigning EditionControl adds the box to this cell and applies the parameter's colors
      // through the base class.
      EditionControl = _SelectionCell;
      _SelectionCell.BorderStyle = System.Windows.Forms.BorderStyle.None;
      _LastLockedState = ForParameter.Locked;

      _SelectionCell.OnValueChanged += new System.EventHandler(_SelectionCell_OnValueChanged);
    }

    protected override void Dispose(bool disposing)
    {
      _SelectionCell.OnValueChanged -= new System.EventHandler(_SelectionCell_OnValueChanged);
      base.Dispose(disposing);
    }

    protected override void OnParameterSet()
    {
      _SelectionCell.Text = _Parameter.Value;
    }

    protected override void OnParameterReset()
    {
      _SelectionCell.Text = "";
    }

    protected override void OnParameterValueChanged()
    {
      // A value change from the parameter side reloads the text the same way as the initial load.
      OnParameterSet();
    }

    protected override void OnParameterSettingsChanged()
    {
    }

    protected override void OnParameterReadOnlyChanged()
    {
      _SelectionCell.ReadOnly = _Parameter.ReadOnly || _Parameter.Direction == ParameterDirection.Out || _Parameter.Locked;
    }

    private void _SelectionCell_OnValueChanged(object sender, EventArgs e)
    {
      _Parameter.Value = _SelectionCell.Text;
    }
  }
}
