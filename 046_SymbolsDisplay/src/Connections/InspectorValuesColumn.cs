/*
 * Right column of the inspector, with a caption at the top and a scrolling panel of value editors
 * below it. This panel's scrollbar is the one the user drives. Every scroll event is passed to the
 * inspector, which moves the label column to the same offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
    public class InspectorValuesColumn : Panel
    {
        private Control _HeaderCell;
        private ConnectionParameterInspector _Owner;
        private Panel _CellContainer;

        public InspectorValuesColumn(ConnectionParameterInspector Owner)
        {
            _Owner = Owner;
            _CellContainer = new Panel();
            // AutoScroll makes this panel the scroll source for both columns.
            _CellContainer.AutoScroll = true;
            _CellContainer.Location = new Point(0, _Owner.RowHeight);
            _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
            _CellContainer.BorderStyle = BorderStyle.None;
            _CellContainer.Scroll += new ScrollEventHandler(_CellContainer_Scroll);

            Controls.Add(_CellContainer);

            BackColor = ZallanexColors.SEBackGround;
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

        internal void AddValueRow(Control TheValueCellEditor)
        {
            _CellContainer.Controls.Add(TheValueCellEditor);
            // Index 0 with top docking puts each new editor below the previous ones, mirroring
            // AddHeaderRow so that labels and editors line up.
            _CellContainer.Controls.SetChildIndex(TheValueCellEditor, 0);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Keeps the container one row height shorter than the column, below the caption.
            _CellContainer.Size = new Size(Width, Height - _Owner.RowHeight);
        }

        private void _CellContainer_Scroll(object sender, ScrollEventArgs e)
        {
            // NewValue is the offset after the scroll and is passed on as the pixel position for
            // the label column.
            _Owner.GridScroll(e.Type, e.NewValue);
        }
    }
}
