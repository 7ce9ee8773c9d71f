using System;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex;

namespace LinkCreationUI.Connections
{
  /// <summary>
  /// Column of the row labels under a fixed header cell. Its cell container does not scroll by
  /// itself: it follows the values column through GridScroll.
  /// </summary>
  public class InspectorHeadersColumn : Panel
  {
    private Control _HeaderCell;
    private ConnectionParameterInspector _Owner;
    private Panel _CellContainer;

    public InspectorHeadersColumn(ConnectionParameterInspector Owner)
    {
      _Owner = Owner;
      _CellContainer = new Panel();
      _CellContainer.AutoScroll = false;
      _CellContainer.Location = new Point(0, _Owner.RowHeight);
      _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
      _CellContainer.BorderStyle = BorderStyle.None;
      Controls.Add(_CellContainer);

      BackColor = ZallanexColors.SEOptionBackGround;
      BorderStyle = BorderStyle.None;
    }

    public void SetHeaderCell(SELabel HeaderCell)
    {
      if (_HeaderCell == null)
      {
        _HeaderCell = HeaderCell;
        Controls.Add(_HeaderCell);
        Controls.SetChildIndex(_HeaderCell, 0);
      }
      else
        throw new InvalidOperationException("Header already set");
    }

    internal void AddHeaderRow(SELabel TheRowHeader)
    {
      TheRowHeader.Height = _Owner.RowHeight;
      _CellContainer.Controls.Add(TheRowHeader);
      // Each new label goes to index 0 and docks last, so rows show in the order they were added.
      _CellContainer.Controls.SetChildIndex(TheRowHeader, 0);
    }

    /// <summary>
    /// Moves the labels to the scroll position of the values column.
    /// </summary>
    internal void GridScroll(ScrollEventType scrollEventType, int FromPixelQuantity)
    {
      _CellContainer.Top = _Owner.RowHeight - FromPixelQuantity;
      _CellContainer.Height = Height - _CellContainer.Top;
    }

    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize(eventargs);
      _CellContainer.Size = new Size(Width, Height - _CellContainer.Top);
    }
  }
}
