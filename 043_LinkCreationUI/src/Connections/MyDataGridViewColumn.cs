using System.Windows.Forms;
using System.ComponentModel;

namespace LinkCreationUI.Connections
{
  /// <summary>
  /// Data grid column that carries an extra Locked flag, hidden from the designer's property list.
  /// </summary>
  public class MyDataGridViewColumn : DataGridViewColumn
  {

    public MyDataGridViewColumn() : base()
    {
      // must create a cell template to avoid exceptions being thrown
      this.CellTemplate = new DataGridViewTextBoxCell();
    }

    public MyDataGridViewColumn(DataGridViewCell WithTemplate)
      : base(WithTemplate)
    {
    }

    [Browsable(false)]
    public bool Locked { get; set; }
  }
}
