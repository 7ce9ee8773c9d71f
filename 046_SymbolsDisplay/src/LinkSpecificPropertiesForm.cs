/*
 * Builds a read-only two-column grid of property name and value and fills one row per entry of the
 * link's identification properties, in the order the collection yields them. A null link, or a
 * link without specific properties, leaves only the column headers.
 */
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace JaldeMex.SEDesign
{
    /// <summary>
    /// Window listing the identification properties that the link's format keeps beside it
    /// (the link's SpecificLinkProperties), opened from the link properties form.
    /// </summary>
    public class LinkSpecificProperties : Form
    {
        private readonly DataGridView _List = new DataGridView();

        public LinkSpecificProperties(ISymbolsLink TheLink)
        {
            Text = "Link Specific Properties";
            ClientSize = new System.Drawing.Size(400, 300);
            _List.Dock = DockStyle.Fill;
            _List.ReadOnly = true;
            // Without this the grid shows a blank new-row at the end, so the row count would not
            // match the number of properties.
            _List.AllowUserToAddRows = false;
            _List.RowHeadersVisible = false;
            _List.Columns.Add("Property", "Property");
            _List.Columns.Add("Value", "Value");
            // The value column takes all width left after the property column, so long values get
            // the most room.
            _List.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Controls.Add(_List);
            if (TheLink != null && TheLink.SpecificLinkProperties != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> Property in TheLink.SpecificLinkProperties.IdentificationProperties)
                {
                    _List.Rows.Add(Property.Key, Property.Value);
                }
            }
        }
    }
}
