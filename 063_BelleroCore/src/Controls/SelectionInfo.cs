namespace Bellero.Core.Controls
{
    /// <summary>The cell an editor asks its grid to select: the row, the column, and whether the cell opens for editing.</summary>
    public class SelectionInfo
    {
        public SelectionInfo(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; }

        /// <summary>The column; -1 for the row as a whole.</summary>
        public int ColIndex { get; set; } = -1;

        public bool EditEnable { get; set; }
    }
}
