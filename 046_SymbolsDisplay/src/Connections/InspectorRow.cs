/*
 * Pairs one ConnectionParameter with a caption label and an editor chosen by the parameter's type,
 * and places both in the inspector's two columns. The row listens to the parameter's settings
 * event. It hides both controls for private parameters and switches the label between the normal
 * font and the bold mandatory font. Dispose unhooks that listener and disposes both controls, so a
 * row is finished once its list is cleared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
    public class InspectorRow : IDisposable
    {
        SELabel _RowHeader;
        Control _ValueCellEditor;
        ConnectionParameter _Parameter;
        ConnectionParameterInspector _Owner;

        public InspectorRow(ConnectionParameterInspector Owner, ConnectionParameter ForParameter)
        {
            _Owner = Owner;
            _Parameter = ForParameter;

            _RowHeader = new SELabel();
            _RowHeader.Height = _Owner.RowHeight;
            _RowHeader.Dock = DockStyle.Top;
            _RowHeader.BackColor = ZallanexColors.SEOptionBackGround;
            _RowHeader.ForeColor = ZallanexColors.SEOptionText;
            _RowHeader.TextAlign = ContentAlignment.MiddleRight;
            _RowHeader.BorderStyle = BorderStyle.None;
            // Uses the same padding as the value cells and their editors, so the texts line up.
            _RowHeader.Padding = new Padding(5, 0, 3, 0);
            _RowHeader.Text = ForParameter.Label;

            // Type is matched exactly. "Selection" gets a combo box, "Activation" a check box and
            // "IPAddress" an address box; any other string gets a plain text box.
            switch (ForParameter.Type)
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
                default:
                    _ValueCellEditor = new InspectorTextBoxCell(this, _Parameter);
                    break;
            }

            // Top docking stacks the editors within the values column's container.
            _ValueCellEditor.Dock = DockStyle.Top;

            if (_Parameter != null)
            {
                _Parameter.OnConnectionParameterSettingsChanged += new ConnectionParameterEventHandler(WhenParameterSettingsChanged);
                // Runs once now so that visibility and font match the parameter before the row is
                // shown.
                WhenParameterSettingsChanged(null);
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowHeight { get { return _Owner.RowHeight; } }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font Font { get { return _Owner.Font; } set { } }

        public void Dispose()
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            if (_Parameter != null) _Parameter.OnConnectionParameterSettingsChanged -= new ConnectionParameterEventHandler(WhenParameterSettingsChanged);

            _RowHeader.Dispose();
            // Disposing the editor also unhooks the editor's own parameter and control handlers.
            _ValueCellEditor.Dispose();
            _Parameter = null;
        }

        /// <summary>
        /// Called once per row after the inspector's columns exist; InspectorRowList.Add does this.
        /// </summary>
        internal void AddToInspector()
        {
            _Owner.RowHeaderColumn.AddHeaderRow(_RowHeader);
            _Owner.ValuesColumn.AddValueRow(_ValueCellEditor);
        }

        private void WhenParameterSettingsChanged(ConnectionParameter Sender)
        {
            // A private parameter hides both the label and the editor, so hidden rows take no
            // space in either column and the columns stay aligned.
            _RowHeader.Visible = !_Parameter.Private;
            _ValueCellEditor.Visible = !_Parameter.Private;

            if (_Parameter.Mandatory)
            {
                _RowHeader.Font = _Owner.MandatoryFont;
            }
            else
            {
                _RowHeader.Font = _Owner.Font;
            }
        }
    }
}
