using Bellero.Core.Controls;
using Bellero.ThemesShared.Controls;

namespace Bellero.Core.TabManagement
{
    /// <summary>A view model whose view is a paged grid: the grid hands it its selected rows; it asks the grid to select a cell.</summary>
    public interface IDataGridViewModelBase
    {
        RangeCollection SelectedRanges { get; set; }

        /// <summary>The grid's selection changed to <paramref name="selectedItems"/>.</summary>
        void SelectedItemsChanged(RangeCollection selectedItems);

        /// <summary>Reads the rows again.</summary>
        void RefreshView();

        /// <summary>The cell the grid selects next; set by the view model.</summary>
        SelectionInfo DataGridSelectionInfo { get; set; }
    }
}
