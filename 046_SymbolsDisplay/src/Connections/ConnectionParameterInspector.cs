/*
 * Shows a list of connection parameters as a two-column grid: a fixed-width column of labels on
 * the left, a splitter, and a column of editors filling the rest. Assigning ParameterList rebuilds
 * the rows, and each parameter becomes one InspectorRow whose label and editor are placed into the
 * two columns. The columns, the header and the row list all keep a reference back to this control
 * and read RowHeight, Font and the column properties from it, so the columns have to exist before
 * the header and rows are made. Scrolling in the values column is relayed through GridScroll to
 * the label column, which keeps each label beside its editor.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
    public class ConnectionParameterInspector : ContainerControl
    {
        ConnectionParametersList _ParameterList;
        /// <summary>
        /// Height in pixels of each label and editor row. It is read when rows are created and
        /// added, and when the columns resize.
        /// </summary>
        int _RowHeight = 26;
        InspectorRowList _Rows;

        InspectorHeader _Header;
        InspectorHeadersColumn _RowHeaderColumn;
        InspectorValuesColumn _ValuesColumn;
        Splitter _Splitter;
        int _RowHeaderWidth;
        int _DefaultRowHeaderWidth = 250;

        Font _Font;
        Font _MandatoryFont;

        public ConnectionParameterInspector()
        {
            _RowHeaderWidth = _DefaultRowHeaderWidth;
            // The columns are created here, before InspectorHeader, because the header's
            // constructor hands its labels to RowHeaderColumn and ValuesColumn.
            InitializeMyComponent();
            // Captured after InitializeMyComponent has replaced base.Font with the pixel-sized
            // Arial font, so _Font and the bold _MandatoryFont both derive from that font.
            _Font = base.Font;
            _MandatoryFont = new Font(_Font, FontStyle.Bold);
            _Header = new InspectorHeader(this);
            _Rows = new InspectorRowList(this);
        }

        /// <summary>
        /// Assignments are ignored, so the background set in InitializeMyComponent stays in place.
        /// </summary>
        [Category("=S= Custom"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get { return base.BackColor; } set { } }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConnectionParametersList ParameterList
        {
            get { return _ParameterList; }
            set
            {
                // Reassigning the same list does nothing. A different list, or null, disposes the
                // old rows and then builds new ones.
                if (_ParameterList != value)
                {
                    DetachFromParameter();
                    _ParameterList = value;
                    BuildContent();
                }
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InspectorRowList Rows
        {
            get { return _Rows; }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowHeight { get { return _RowHeight; } set { _RowHeight = value; } }

        /// <summary>
        /// Returns the font captured in the constructor; assignments are ignored.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font Font { get { return _Font; } set { } }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font MandatoryFont { get { return _MandatoryFont; } }

        internal InspectorHeadersColumn RowHeaderColumn { get { return _RowHeaderColumn; } }
        internal InspectorValuesColumn ValuesColumn { get { return _ValuesColumn; } }

        internal void GridScroll(ScrollEventType scrollEventType, int FromPixelQuantity)
        {
            _RowHeaderColumn.GridScroll(scrollEventType, FromPixelQuantity);
        }

        /// <summary>
        /// Disposes every row through Rows.Clear, which also unhooks each row from its parameter,
        /// then forgets the list. Does nothing when no list is attached.
        /// </summary>
        void DetachFromParameter()
        {
            if (_ParameterList == null) return;

            SuspendLayout();
            _Rows.Clear();
            _ParameterList = null;
            ResumeLayout();
        }

        /// <summary>
        /// Rows are built in list order. Each Add puts the row's label and editor at child index 0
        /// of their column containers, and with top docking that stacks each later row below the
        /// earlier ones. A null list leaves the inspector empty.
        /// </summary>
        void BuildContent()
        {
            SuspendLayout();
            _Rows.Clear();

            if (_ParameterList == null)
            {
                ResumeLayout();
                return;
            }

            foreach (ConnectionParameter p in _ParameterList)
            {
                InspectorRow r = new InspectorRow(this, p);
                Rows.Add(r);
            }

            ResumeLayout();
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
            _RowHeaderColumn.BackColor = ZallanexColors.SEOptionBackGround;

            _Splitter.Dock = DockStyle.Left;
            _Splitter.BorderStyle = BorderStyle.None;
            _ValuesColumn.Dock = DockStyle.Fill;
            _ValuesColumn.BackColor = ZallanexColors.SEBackGround;

            // Docking is applied from the end of the collection. The header column therefore takes
            // the left edge first, the splitter sits to its right, and the values column fills
            // what remains.
            Controls.AddRange(new Control[] { _ValuesColumn, _Splitter, _RowHeaderColumn });
            
            // Passing false means the pending layout is not performed immediately.
            ResumeLayout(false);
        }
    }
}
