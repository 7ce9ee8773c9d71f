using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace LinkCreationUI.Connections
{
  /// <summary>
  /// Grid of the parameters of a connection: row labels in the left column, value editors in the
  /// right one, split by a movable splitter. One InspectorRow owns one label and one editor.
  /// </summary>
  public class ConnectionParameterInspector : ContainerControl
  {
    private ConnectionParametersList _ParameterList;
    private int _RowHeight = 26;
    private InspectorRowList _Rows;
    private InspectorHeadersColumn _RowHeaderColumn;
    private InspectorValuesColumn _ValuesColumn;
    private Splitter _Splitter;
    private int _RowHeaderWidth = 200;
    private Font _Font;
    private Font _MandatoryFont;

    public ConnectionParameterInspector()
    {
      InitializeMyComponent();
      _Font = base.Font;
      _MandatoryFont = new Font(_Font, FontStyle.Bold);
      _Rows = new InspectorRowList(this);
      CreatesHeaders();
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ConnectionParametersList ParameterList
    {
      get { return _ParameterList; }
      set
      {
        if (_ParameterList != value)
        {
          SuspendLayout();
          _Rows.Clear();
          _ParameterList = value;
          BuildContent();
          ResumeLayout();
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public InspectorRowList Rows
    {
      get { return _Rows; }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int RowHeight
    {
      get { return _RowHeight; }
      set { _RowHeight = value; }
    }

    /// <summary>
    /// The font of the rows; the setter is ignored so every row keeps the same font.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Font Font
    {
      get { return _Font; }
      set { }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Font MandatoryFont
    {
      get { return _MandatoryFont; }
    }

    internal InspectorHeadersColumn RowHeaderColumn
    {
      get { return _RowHeaderColumn; }
    }

    internal InspectorValuesColumn ValuesColumn
    {
      get { return _ValuesColumn; }
    }

    /// <summary>
    /// The values column scrolls by itself and calls this to keep the labels in line.
    /// </summary>
    internal void GridScroll(ScrollEventType scrollEventType, int FromPixelQuantity)
    {
      _RowHeaderColumn.GridScroll(scrollEventType, FromPixelQuantity);
    }

    /// <summary>
    /// One row per parameter, in list order; each row adds itself to the rows and the columns.
    /// </summary>
    private void BuildContent()
    {
      if (_ParameterList == null) return;
      int Order = 0;
      foreach (ConnectionParameter p in _ParameterList)
      {
        new InspectorRow(this, p, Order++);
      }
    }

    private void CreatesHeaders()
    {
      SELabel Header = new SELabel();
      Header.Name = "Header";
      Header.Text = "Parameter";
      Header.Height = _RowHeight;
      Header.Dock = DockStyle.Top;
      Header.BackColor = ZallanexColors.SEGreenLevel3;
      Header.TextAlign = ContentAlignment.MiddleCenter;
      Header.Font = _Font;
      _RowHeaderColumn.SetHeaderCell(Header);

      SELabel Value = new SELabel();
      Value.Name = "Value";
      Value.Text = "Values";
      Value.Height = _RowHeight;
      Value.Dock = DockStyle.Top;
      Value.BackColor = ZallanexColors.SEGreenLevel3;
      Value.TextAlign = ContentAlignment.MiddleCenter;
      Value.Font = _Font;
      _ValuesColumn.SetHeaderCell(Value);
    }

    private void InitializeMyComponent()
    {
      _RowHeaderColumn = new InspectorHeadersColumn(this);
      _ValuesColumn = new InspectorValuesColumn(this);
      _Splitter = new Splitter();

      SuspendLayout();
      base.Font = new Font("Arial", 11.25f, FontStyle.Regular, GraphicsUnit.Pixel);
      base.BackColor = ZallanexColors.SEBackGround;

      _RowHeaderColumn.Dock = DockStyle.Left;
      _RowHeaderColumn.Width = _RowHeaderWidth;
      _Splitter.Dock = DockStyle.Left;
      _Splitter.BorderStyle = BorderStyle.None;
      _ValuesColumn.Dock = DockStyle.Fill;

      // The left column is added last so it docks first, the splitter against it, and the values
      // column fills the rest.
      Controls.AddRange(new Control[] { _ValuesColumn, _Splitter, _RowHeaderColumn });
      ResumeLayout(false);
    }
  }
}
