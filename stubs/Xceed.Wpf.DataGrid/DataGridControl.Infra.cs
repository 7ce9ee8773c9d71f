// Stand-in for Xceed.Wpf.DataGrid (outside library, not served by NuGet): the members of the grid, its context,
// its selection event and its cells that Bellero.CommonControls calls (index selection, scrolling an item into
// view, the current and child contexts, selection per context, a row's cell by column).
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
    /// <summary>The items added to and removed from the selection of one grid level.</summary>
    public class SelectionInfo
    {
        internal SelectionInfo(DataGridContext dataGridContext, IList<object> addedItems, IList<object> removedItems)
        {
            DataGridContext = dataGridContext;
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public DataGridContext DataGridContext { get; }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }
    }

    public partial class DataGridSelectionChangedEventArgs
    {
        /// <summary>One entry per grid level whose selection changed; this grid selects on the master level only.</summary>
        public IList<SelectionInfo> SelectionInfos => new List<SelectionInfo>
        {
            new SelectionInfo(null, AddedItems.Cast<object>().ToList(), RemovedItems.Cast<object>().ToList()),
        };
    }

    public partial class DataGridContext
    {
        public CollectionView Items => DataGridControl.Items;
    }

    public partial class DataGridControl
    {
        /// <summary>The context of the level that holds the current item: the master level, the only one this grid shows.</summary>
        public DataGridContext CurrentContext => GetDataGridContext(this);

        /// <summary>The index of SelectedItem among the items, -1 when none; an index out of range clears the selection.</summary>
        public int SelectedIndex
        {
            get => SelectedItem == null ? -1 : Items.IndexOf(SelectedItem);
            set => SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null;
        }

        public DependencyObject GetContainerFromIndex(int index) => ItemContainerGenerator.ContainerFromIndex(index);

        /// <summary>Scrolls the row of the item into view; false when the item has no row.</summary>
        public bool BringItemIntoView(object item)
        {
            if (!(GetContainerFromItem(item) is FrameworkElement row))
            {
                return false;
            }

            row.BringIntoView();
            return true;
        }

        /// <summary>
        /// The context of the details of a parent item: this grid shows no detail levels (it only keeps which items
        /// are expanded), so there is none and null is returned.
        /// </summary>
        public DataGridContext GetChildContext(object parentItem, DetailConfiguration detailConfiguration) => null;

        /// <summary>The context of the details of a parent item by the relation's name: none, as above.</summary>
        public DataGridContext GetChildContext(object parentItem, string relationName) => null;
    }

    public partial class CellCollection
    {
        public DataCell this[ColumnBase column] => this.FirstOrDefault(c => c.ParentColumn == column);
    }
}
