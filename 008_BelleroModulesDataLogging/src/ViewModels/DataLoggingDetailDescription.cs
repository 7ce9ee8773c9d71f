using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.DataLogging.ViewModels
{
    /// <summary>
    /// Supplies the nested rows of the grid from a record row's Children.
    /// </summary>
    public class DataLoggingDetailDescription : DataGridDetailDescription
    {
        public DataLoggingDetailDescription() { }

        /// <summary>
        /// Returns a collection of detail items to be displayed for a parent item.
        /// </summary>
        /// <param name="parentCollectionView">The DataGridCollectionViewBase that contains the items from which we want to extract the details.</param>
        /// <param name="parentItem">The current item from which we want to extract the detail items.  This instance will be contained in the provided parent DataGridCollectionViewBase.</param>
        /// <returns>The collection of items (IEnumerable), to be displayed within the detail Presenter.</returns>
        protected override IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem)
        {
            // Only LoggingRecordsItemsViewModel parents have details; any other item, or one
            // without children, returns null so no detail rows are shown.
            var group = parentItem as LoggingRecordsItemsViewModel;
            return group?.Children != null ? group.Children : null;
        }

    }
}
