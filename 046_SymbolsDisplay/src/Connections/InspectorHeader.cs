/*
 * Creates the two caption labels, "Parameter" and "Values", and gives one to each inspector column
 * to sit above its rows. Each column accepts only one header cell, so a second InspectorHeader for
 * the same inspector throws InvalidOperationException.
 */
using System.Drawing;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.Connections
{
    public class InspectorHeader
    {
        SELabel _Header;
        SELabel _Value;
        ConnectionParameterInspector _Owner;

        public InspectorHeader(ConnectionParameterInspector Owner)
        {
            _Owner = Owner;

            _Header = new SELabel();
            _Header.Name = "Header";
            _Header.Text = "Parameter";
            _Header.Dock = DockStyle.Top;
            _Header.BackColor = ZallanexColors.SEGreenLevel3;
            _Header.TextAlign = ContentAlignment.MiddleCenter;
            _Header.BorderStyle = BorderStyle.None;
            // Uses the inspector's captured font, so the captions match the non-mandatory row
            // labels.
            _Header.Font = _Owner.Font;

            _Value = new SELabel();
            _Value.Name = "Header";
            _Value.Text = "Values";
            _Value.Dock = DockStyle.Top;
            _Value.BackColor = ZallanexColors.SEGreenLevel3;
            _Value.TextAlign = ContentAlignment.MiddleCenter;
            _Value.Font = _Owner.Font;

            _Owner.RowHeaderColumn.SetHeaderCell(_Header);
            _Owner.ValuesColumn.SetHeaderCell(_Value);
        }
    }
}
