/*
 * A data grid column that uses text-box cells by default or a given cell template, and carries a
 * Locked flag hidden from the designer's property grid.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace SymbolsDisplay.Connections
{
    public class MyDataGridViewColumn : DataGridViewColumn
    {
        public MyDataGridViewColumn()
        {
            CellTemplate = new DataGridViewTextBoxCell();
        }

        public MyDataGridViewColumn(DataGridViewCell WithTemplate)
            : base (WithTemplate)
        {
        }

        [Browsable(false)]
        public bool Locked { get; set; }
    }
}
