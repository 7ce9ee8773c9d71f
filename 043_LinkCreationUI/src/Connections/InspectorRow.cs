/*
 * Builds one row of the parameter inspector: a label cell showing the parameter's Label and a
 * value cell whose editor class is chosen from the parameter's Type. The constructor hands the row
 * to the owner's Rows list, whose Add calls AddToInspector to place the label in the row-header
 * column and the editor in the values column. The row then follows two parameter events. Settings
 * changes update visibility and the label font. A type change swaps the editor for one that
 * matches the new type and keeps its position in the column.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using JaldeMex.SymbolSharing;
using System.Windows.Forms;

namespace LinkCreationUI.Connections
{
  public class InspectorRow : IDisposable
  {
    private JaldeMex.SELabel _RowCellHeader;
    private InspectorValueCell _ValueCellEditor;

    private ConnectionParameter _Parameter;
    private ConnectionParameterInspector _Owner;
    private int _Order;

    /// <summary>
    /// The value cell must be created before Rows.Add, because InspectorRowList.Add immediately
    /// calls AddToInspector, which hands both cells to the owner's columns.
    /// </summary>
    public InspectorRow(ConnectionParameterInspector WithOwner, ConnectionParameter ForParameter, int WithOrder)
    {
      _Owner = WithOwner;
      _Parameter = ForParameter;
      _Order = WithOrder;

      //create row header cell
      _RowCellHeader = new JaldeMex.SELabel();
      _RowCellHeader.Height = _Owner.RowHeight;
      _RowCellHeader.Dock = DockStyle.Top;

      _RowCellHeader.BackColor = JaldeMex.ZallanexColors.SEOptionBackGround;
      _RowCellHeader.ForeColor = JaldeMex.ZallanexColors.SEOptionText;
      _RowCellHeader.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      _RowCellHeader.BorderStyle = System.Windows.Forms.BorderStyle.None;
      _RowCellHeader.Padding = new Padding(5, 0, 3, 0);
      _RowCellHeader.Text = _Parameter.Label;

      //creates the editor cell
      CreatesEditorCell();

      //attach the instance to the owner grid
      WithOwner.Rows.Add(this);

      if (_Parameter != null)
      {
        _Parameter.OnConnectionParameterSettingsChanged += new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
        _Parameter.OnConnectionParameterTypeChanged += new ConnectionParameterEventHandler(WhenParameterTypeChanged);
        // Run once with a null sender so the row starts hidden when the parameter is Private and
        // gets the mandatory font when it is Mandatory.
        WhenParameterSettingsChanged(null);
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public int RowHeight
    {
      get
      {
        return _Owner.RowHeight;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public Font Font
    {
      get
      {
        return _Owner.Font;
      }
      set
      {
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public int Order
    {
      get
      {
        return _Order;
      }
    }

    /// <summary>
    /// Unsubscribing with new delegate instances works because delegates compare equal by target
    /// and method; disposing the two cells also takes them out of the panels that hold them.
    /// </summary>
    public void Dispose()
    {
      if (_Parameter != null)
      {
        _Parameter.OnConnectionParameterSettingsChanged -= new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
        _Parameter.OnConnectionParameterTypeChanged -= new ConnectionParameterEventHandler(WhenParameterTypeChanged);
      }

      _RowCellHeader.Dispose();
      _ValueCellEditor.Dispose();
      _Parameter = null;
    }

    /// <summary>
    /// Called by InspectorRowList.Add, so each row's cells are appended to both columns in the
    /// order rows are added.
    /// </summary>
    internal void AddToInspector()
    {
      //attach both parts to the owner grid
      _Owner.RowHeaderColumn.AddHeaderRow(_RowCellHeader);
      _Owner.ValuesColumn.AddValueRow(_ValueCellEditor);
    }

    /// <summary>
    /// The cases here must stay in step with TypeIsCompatibleWithCell, otherwise a type change
    /// could rebuild the editor needlessly or keep one of the wrong class.
    /// </summary>
    private void CreatesEditorCell()
    {
      switch (_Parameter.Type)
      {
        case "Selection":
          _ValueCellEditor = new InspectorComboBoxCell(this, _Parameter);
          break;

        case "Activation":
          _ValueCellEditor = new InspectorCheckBoxCell(this, _Parameter);
          break;

        case "IPAddress":
          _ValueCellEditor = new InspectorIPAddressCell(this, _Parameter);
          break;

        case "IPAddressOrMachineName":
          _ValueCellEditor = new InspectorIPAddressOrMachineNameCell(this, _Parameter);
          break;

        //covers "String", "MachineName" and any other strange type name
        default:
          _ValueCellEditor = new InspectorTextBoxCell(this, _Parameter);
          break;
      }
      // The new cell is not added to the values column here; the callers attach it.
      _ValueCellEditor.Dock = System.Windows.Forms.DockStyle.Top;
    }

    /// <summary>
    /// The sender is ignored and all state is read from _Parameter, so this can be called directly
    /// with null.
    /// </summary>
    private void WhenParameterSettingsChanged(ConnectionParameter Sender)
    {
      _RowCellHeader.Visible = !_Parameter.Private;
      _ValueCellEditor.Visible = !_Parameter.Private;

      //mandatory status is applied to the row header
      if (_Parameter.Mandatory)
        _RowCellHeader.Font = _Owner.MandatoryFont;
      else
        _RowCellHeader.Font = _Owner.Font;
    }

    private void WhenParameterTypeChanged(ConnectionParameter Sender)
    {
      // Example: going from "String" to "MachineName" both fall to the default case, so the text
      // box is kept; going to "Selection" rebuilds the editor as a combo box.
      if ((Sender != null) && !TypeIsCompatibleWithCell(Sender.Type))
      {
        // The new cell takes the old cell's place in the column and the row's visibility.
        Control cells = _ValueCellEditor.Parent;
        // Parent and index are read before Dispose because disposing a control removes it from its
        // parent's Controls collection.
        int place = cells.Controls.GetChildIndex(_ValueCellEditor);
        _ValueCellEditor.Dispose();
        CreatesEditorCell();
        // AddValueRow moves the new cell to index 0, so SetChildIndex then puts it back at the old
        // index and the row order stays the same.
        _Owner.ValuesColumn.AddValueRow(_ValueCellEditor);
        cells.Controls.SetChildIndex(_ValueCellEditor, place);
        // Reapplies the Private visibility to the newly created cell.
        WhenParameterSettingsChanged(null);
      }
    }

    /// <summary>
    /// True when the current editor is of the class CreatesEditorCell would pick for ForType.
    /// </summary>
    private bool TypeIsCompatibleWithCell(String ForType)
    {
      bool result;

      switch (ForType)
      {
        case "Selection":
          result = _ValueCellEditor is InspectorComboBoxCell;
          break;

        case "Activation":
          result = _ValueCellEditor is InspectorCheckBoxCell;
          break;

        case "IPAddress":
          result = _ValueCellEditor is InspectorIPAddressCell;
          break;

        case "IPAddressOrMachineName":
          result = _ValueCellEditor is InspectorIPAddressOrMachineNameCell;
          break;

        //covers "String", "MachineName" and any other strange type name
        default:
          result = _ValueCellEditor is InspectorTextBoxCell;
          break;
      }
      return result;
    }
  }
}
