/*
 * A behaviour that takes over column sorting on a DataGridEx. It sorts the items view directly, in
 * place of the grid's own handling. Each header click cycles the column through ascending,
 * descending and unsorted. Only the clicked column keeps a sort indicator. The selected item is
 * restored and focused at its new index afterwards. On other ItemsControls it attaches nothing.
 */
using System;
using System.ComponentModel;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridNonVirtualizedSortBehaviour : Behavior<System.Windows.Controls.ItemsControl>
	{
		protected override void OnAttached()
		{
			if (!(AssociatedObject is DataGridEx dataGridEx))
				return;

			dataGridEx.Sorting += this.DataGridEx_Sorting;

			base.OnAttached();
		}

		private void DataGridEx_Sorting(object sender, System.Windows.Controls.DataGridSortingEventArgs e)
		{
			if (!(AssociatedObject is DataGridEx grid))
				return;

			var lastSelected = grid.SelectedItem;
			grid.ClearSelection();
			// The cycle goes: null to Ascending, Ascending to Descending, Descending back to null,
			// which removes sorting.
			var sortDirection = e.Column.SortDirection == null
				? ListSortDirection.Ascending
				: e.Column.SortDirection == ListSortDirection.Ascending
					? ListSortDirection.Descending
					: (ListSortDirection?) null;

			e.Column.SortDirection = sortDirection;

			SortDataGrid(grid, e.Column, sortDirection);

			// Selection is cleared before sorting, then set again by the item's new position; if
			// the item is no longer in the view, nothing is reselected.
			if (lastSelected != null)
			{
				var index = grid.Items.IndexOf(lastSelected);
				if (index != -1)
				{
					grid.SelectedRanges.Add(index);
					grid.FocusCell(index, -1, false);
				}
			}

			// This marks the event handled, so the grid's built-in sort does not run on top of the
			// one above.
			e.Handled = true;
			
		}

		private static void SortDataGrid(DataGridEx dataGrid, System.Windows.Controls.DataGridColumn column,
			ListSortDirection? sortDirection)
		{
			dataGrid.Items.SortDescriptions.Clear();
			if (sortDirection.HasValue)
			{
				dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortDirection.Value));
			}

			// All indicators are reset first, so that a column sorted earlier no longer shows an
			// arrow.
			foreach (System.Windows.Controls.DataGridColumn c in dataGrid.Columns)
				c.SortDirection = null;

			column.SortDirection = sortDirection;
			dataGrid.Items.Refresh();
		}
	}
}
