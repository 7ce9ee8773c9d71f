/*
 * Base for the inspector's value editors. It sizes itself from the owning row, hosts one edition
 * control supplied by a subclass, and keeps that control full width, vertically centered and
 * colored like itself. It turns the parameter's settings, read-only and value events into calls of
 * the abstract hooks, which subclasses implement to move data between the parameter and their
 * control. On load it runs the hooks once, so the control starts with the current value, colors
 * and read-only state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JaldeMex.SymbolSharing;
using JaldeMex;

namespace LinkCreationUI.Connections
{
  abstract class InspectorValueCell : UserControl
  {

    /// <summary>
    /// Lock state seen at the last settings update, compared on each update to notice when Locked
    /// flips.
    /// </summary>
    protected bool _LastLockedState;
    protected InspectorRow _OwnerRow;
    protected ConnectionParameter _Parameter;
    private Control _EditionControl;

    public InspectorValueCell(InspectorRow OwnerRow, ConnectionParameter ForParameter)
    : base()
    {
        _OwnerRow = OwnerRow;
        _Parameter = ForParameter;
        // Height and Font come from the row, which reads them from the owning inspector.
        this.Height = _OwnerRow.RowHeight;
        this.Dock = System.Windows.Forms.DockStyle.Top;
        this.Padding = new System.Windows.Forms.Padding(5, 0, 3, 0);
        this.Font = _OwnerRow.Font;

        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.BackColor = JaldeMex.ZallanexColors.SEBackGround;
        this.ForeColor = JaldeMex.ZallanexColors.SEOptionText;

        _LastLockedState = ForParameter.Locked;

        if (_Parameter != null)
        {
            _Parameter.OnConnectionParameterSettingsChanged += new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
            _Parameter.OnConnectionParameterReadOnlyChanged += new ConnectionParameterEventHandler(WhenParameterReadOnlyChanged);
            _Parameter.OnConnectionParameterValueChanged += new ConnectionParameterEventHandler(WhenParameterValueChanged);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (_Parameter != null)
        {
            _Parameter.OnConnectionParameterSettingsChanged -= new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
            _Parameter.OnConnectionParameterReadOnlyChanged -= new ConnectionParameterEventHandler(WhenParameterReadOnlyChanged);
            _Parameter.OnConnectionParameterValueChanged -= new ConnectionParameterEventHandler(WhenParameterValueChanged);
        }
        base.Dispose(disposing);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

        if (_EditionControl != null)
        {
            _EditionControl.Width = this.Width;
            // Centers the child vertically: for a cell 24 high and a control 20 high, Top is 2.
            _EditionControl.Top = (this.Height - _EditionControl.Height) / 2;
        }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The connection parameters haven't finished loading yet when the
      // constructor runs, so we need to call OnParameterSet to grab the value.
      OnParameterSet();
      WhenParameterSettingsChanged(null);
      OnParameterReadOnlyChanged();
      WhenParameterValueChanged(null);
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
        // Passing the cell's colors to the edition control lets the colors chosen in
        // WhenParameterSettingsChanged reach the control as well.
        base.OnBackColorChanged(e);
        if (_EditionControl != null)
        {
            _EditionControl.BackColor = this.BackColor;
        }
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
        base.OnForeColorChanged(e);
        if (_EditionControl != null)
        {
            _EditionControl.ForeColor = this.ForeColor;
        }
    }

    protected virtual Control EditionControl
    {
        get
        {
            return _EditionControl;
        }
        set
        {
            // Adding the control and then applying settings colors it at once, through the
            // BackColor and ForeColor overrides.
            _EditionControl = value;
            _EditionControl.Padding = new System.Windows.Forms.Padding(5, 0, 3, 0);
            this.Controls.Add(_EditionControl);
            WhenParameterSettingsChanged(null);
        }
    }

    protected abstract void OnParameterSet();
    protected abstract void OnParameterReset();
    protected abstract void OnParameterValueChanged();
    protected abstract void OnParameterSettingsChanged();
    protected abstract void OnParameterReadOnlyChanged();

    /// <summary>
    /// The sender is unused in these handlers, so they can be called directly with null.
    /// </summary>
    private void WhenParameterValueChanged(ConnectionParameter Sender)
    {
      OnParameterValueChanged();
    }

    private void WhenParameterSettingsChanged(ConnectionParameter Sender)
    {
      // An output or locked parameter always gets the option colors, even when its value is in
      // error; only editable parameters show the error or mandatory colors, and error wins over
      // mandatory.
      if (_Parameter.Direction == ParameterDirection.Out || _Parameter.Locked)
      {
        //can't be edited
        BackColor = JaldeMex.ZallanexColors.SEOptionBackGround;
        ForeColor = JaldeMex.ZallanexColors.SEOptionText;
      }
      else
      {
        //status of the parameter values is applied to the edition cell
        if (_Parameter.ParameterValueInError)
        {
          BackColor = JaldeMex.ZallanexColors.SEFushiaRed;
          ForeColor = JaldeMex.ZallanexColors.SEErrorText;
        }
        else if (_Parameter.Mandatory)
        {
          BackColor = JaldeMex.ZallanexColors.SEBackGround;
          ForeColor = JaldeMex.ZallanexColors.SEGreen;
        }
        else
        {
          BackColor = JaldeMex.ZallanexColors.SEBackGround;
          ForeColor = JaldeMex.ZallanexColors.SEOptionText;
        }
      }

      //Lock status can be changed internally when parameter value is received
      if (_LastLockedState != _Parameter.Locked)
      {
        // Read-only state is re-evaluated only when Locked differs from the last value seen; the
        // settings hook below runs on every call.
        _LastLockedState = _Parameter.Locked;
        OnParameterReadOnlyChanged();
      }
      OnParameterSettingsChanged();
    }

    private void WhenParameterReadOnlyChanged(ConnectionParameter Sender)
    {
      OnParameterReadOnlyChanged();
    }
  }
}
