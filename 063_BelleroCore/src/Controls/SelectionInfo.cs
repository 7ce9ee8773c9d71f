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

        /// <summary>Selects the rows of <paramref name="ranges"/> again (after the rows were read anew).</summary>
        public SelectionInfo(Bellero.ThemesShared.Controls.RangeCollection ranges)
            : this(-1)
        {
            Ranges = ranges;
        }

        /// <summary>The rows to select; null when <see cref="RowIndex"/> names the row.</summary>
        public Bellero.ThemesShared.Controls.RangeCollection Ranges { get; }

        /// <summary>Whether the grid takes the keyboard focus as it selects.</summary>
        public bool ShouldFocus { get; set; } = true;
    }
}
