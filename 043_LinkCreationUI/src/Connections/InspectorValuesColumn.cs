/*
 * Panel for the values column: an optional header cell at the top and, below it, a scrollable
 * panel that stacks the value cells. The inner panel starts RowHeight pixels down and is resized
 * with the column. Its scroll events are passed to the owner's GridScroll.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LinkCreationUI.Connections
{
  public class InspectorValuesColumn : Panel
  {
    private Control _HeaderCell;
    private ConnectionParameterInspector _Owner;
    private Panel _CellContainer;

    public InspectorValuesColumn(ConnectionParameterInspector Owner)
    {
      _Owner = Owner;

      //scrollable container for the value cells
      _CellContainer = new Panel();
      _CellContainer.AutoScroll = true;
      _CellContainer.Location = new Point(0, _Owner.RowHeight);
      // Width and Height are still the panel's defaults here; OnResize sets the real size, e.g. a
      // column 200 high with RowHeight 20 gives a container 180 high at y 20.
      _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
      _CellContainer.BorderStyle = BorderStyle.None;
      _CellContainer.Scroll += new ScrollEventHandler(_CellContainer_Scroll);
      Controls.Add(_CellContainer);

      //column borders
      BackColor = JaldeMex.ZallanexColors.SEBackGround;
      BorderStyle = BorderStyle.None;

    }

    public void SetHeaderCell(JaldeMex.SELabel HeaderCell)
    {
      // The header can be set only once; a second call throws.
      if (_HeaderCell == null)
      {
        _HeaderCell = HeaderCell;

        Controls.Add(_HeaderCell);
        // Index 0 puts the header in front of the cell container.
        Controls.SetChildIndex(_HeaderCell, 0);
      }
      else
        throw new InvalidOperationException("Header already set");
    }

    internal void AddValueRow(Control TheValueCellEditor)
    {
      _CellContainer.Controls.Add(TheValueCellEditor);
      // With Dock Top, WinForms docks children from the highest index down, so moving each new
      // cell to index 0 places it below the cells added earlier.
      _CellContainer.Controls.SetChildIndex(TheValueCellEditor, 0);
    }

    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize(eventargs);
      _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
    }

    //forwards the scrolling of the value cells to the owner grid
    void _CellContainer_Scroll(object sender, ScrollEventArgs e)
    {
      _Owner.GridScroll(e.Type, e.NewValue);
    }
  }
}
