/*
 * Left column of the inspector, with a caption at the top and below it a panel holding one label
 * per row. The panel shows no scrollbar of its own. Its vertical offset is set from outside
 * through GridScroll, driven by scrolling in the values column, so the labels stay level with
 * their editors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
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
            // The scrollbar is hidden and disabled so that only the values column shows one.
            // Maximum starts at 10 and grows by RowHeight for each row added.
            _CellContainer.VerticalScroll.Visible = false;
            _CellContainer.VerticalScroll.Enabled = false;
            _CellContainer.AutoScrollMinSize = new Size(0, 0);
            _CellContainer.VerticalScroll.Maximum = 10;
            _CellContainer.AutoScrollPosition = new Point(0, 0);
            // Starts one row height down to leave room for the caption, and OnResize keeps its
            // height at the column height minus RowHeight.
            _CellContainer.Location = new Point(0, _Owner.RowHeight);
            _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
            _CellContainer.BorderStyle = BorderStyle.None;

            Controls.Add(_CellContainer);

            BackColor = ZallanexColors.SEOptionBackGround;
            BorderStyle = BorderStyle.None;
        }

        public void SetHeaderCell(SELabel HeaderCell)
        {
            // Accepts one caption only; a second call throws.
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
            // Index 0 with top docking places each new label below the earlier ones, matching the
            // order used by the values column.
            _CellContainer.Controls.SetChildIndex(TheRowHeader, 0);
            // Example: with RowHeight 26 and three rows, Maximum becomes 10 + 3 × 26 = 88.
            _CellContainer.VerticalScroll.Maximum += _Owner.RowHeight;
        }

        internal void GridScroll(ScrollEventType scrollEventType, int p)
        {
            // p is the offset the values column scrolled to. Setting both the scroll position and
            // the scrollbar value moves the labels by that amount.
            _CellContainer.AutoScrollPosition = new Point(0, p);
            _CellContainer.VerticalScroll.Value = p;
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
        }
    }
}
