/*
 * Code-behind for the cross-reference grid. It connects to a CrossReferenceViewModel through
 * DataContext, hands it the grid's selected ranges and reacts to its SearchCompleted and
 * ClearAllFilters events. After each search the grid gets a fixed three-key sort. Header clicks
 * instead build a multi-column sort in _sortOrders. Both sorts are applied as the view's
 * CustomSort through ReferenceAlphaNumericComparer.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Bellero.ThemesShared.Controls;
using Bellero.Modules.CrossReference.ViewModels;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.CrossReference.Views
{
	public partial class CrossReferenceView
	{
		/// <summary>
		/// Set while SortSearchedItems resets sorting, so CrossReferenceGrid_Sorting returns at
		/// once if it is called during the reset.
		/// </summary>
		private bool _sorting;
		/// <summary>
		/// Shared with the comparer built in SortCrossReferenceItems, which holds this list itself.
		/// </summary>
		private readonly IList<SortDescription> _sortOrders = new List<SortDescription>();
		public CrossReferenceView()
		{
			InitializeComponent();
			DataContextChanged += OnDataContextChanged;
			UpdateDataContext();
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateDataContext();
		}

		private void UpdateDataContext()
		{
			var viewModel = DataContext as CrossReferenceViewModel;
			if (viewModel == null)
			{
				return;
			}
			viewModel.SelectedRanges = CrossReferenceGrid.SelectedRanges;
			// Unsubscribing first avoids a second handler when the same view model is set again.
			viewModel.SearchCompleted -= SortSearchedItems;
			viewModel.SearchCompleted += SortSearchedItems;
			viewModel.ClearAllFilters += ClearAllFilters;
		}

		private void SortSearchedItems(object sender, System.EventArgs e)
		{
			try
			{
				_sorting = true;
				_sortOrders.Clear();
				// Clearing the column arrows and _sortOrders makes the next header click start a
				// fresh sort instead of extending the post-search one.
				CrossReferenceGrid.Columns.ForEach(c => c.SortDirection = null);
				
				var sortOrders = new List<SortDescription>
				{
					new SortDescription("TargetTypeDisplayName", ListSortDirection.Ascending),
					new SortDescription("TargetPath", ListSortDirection.Ascending),
					new SortDescription("SourcePath", ListSortDirection.Ascending)
				};
				((ListCollectionView)CollectionViewSource.GetDefaultView(CrossReferenceGrid.ItemsSource)).CustomSort =
					new ReferenceAlphaNumericComparer(sortOrders);
			}
			finally
			{
				_sorting = false;
			}
		}

		private void ClearAllFilters(object sender, System.EventArgs e)
		{
			if (CrossReferenceGrid?.Columns == null)
			{
				return;
			}
			foreach (var column in CrossReferenceGrid.Columns)
			{
				FilterControl.SetFilterItems(column, null);
			}
			CrossReferenceGrid.Items.Filter = null;
		}

		private void CrossReferenceGrid_Sorting(object sender, DataGridSortingEventArgs e)
		{
			// Always handled, so the grid's built-in sorting never runs and ordering comes only
			// from CustomSort.
			e.Handled = true;
			if (_sorting)
			{
				return;
			}

			var dataGrid = sender as DataGrid;
			if (dataGrid == null)
			{
				return;
			}

			var sortingDirection = GetSortDirection(e.Column.SortDirection);
			e.Column.SortDirection = sortingDirection;
			SortCrossReferenceItems(dataGrid, e.Column.SortMemberPath, sortingDirection);
		}

		/// <summary>
		/// Cycles the header state: none goes to Ascending, Ascending to Descending, and Descending
		/// back to none.
		/// </summary>
		private static ListSortDirection? GetSortDirection(ListSortDirection? direction)
		{
			if (direction != null)
			{
				if (direction == ListSortDirection.Ascending)
				{
					return ListSortDirection.Descending;
				}

				if (direction == ListSortDirection.Descending)
				{
					return null;
				}
			}
			return ListSortDirection.Ascending;
		}

		private void SortCrossReferenceItems(DataGrid dataGrid, string sortColumn, ListSortDirection? direction)
		{
			var defaultView = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
			if (direction != null)
			{
				// A column already in the list keeps its place in the sort priority. Example:
				// clicks on TargetPath then SourcePath give [TargetPath asc, SourcePath asc]; a
				// second TargetPath click gives [TargetPath desc, SourcePath asc]; a third leaves
				// [SourcePath asc].
				var index = _sortOrders.IndexOf(x => x.PropertyName == sortColumn);
				if (index > -1)
				{
					_sortOrders.RemoveAt(index);
					_sortOrders.Insert(index, new SortDescription(sortColumn, direction.Value));
				}
				else
				{
					_sortOrders.Add(new SortDescription(sortColumn, direction.Value));
				}
			}
			else
			{
				var index = _sortOrders.IndexOf(x => x.PropertyName == sortColumn);
				if (index > -1)
				{
					_sortOrders.RemoveAt(index);
				}
			}

			defaultView.CustomSort = new ReferenceAlphaNumericComparer(_sortOrders);
		}

		private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var element = e.OriginalSource as DependencyObject;
			if (element == null)
				return;

			var button = element.GetVisualParent<Button>();
			if (button != null && string.Equals(button.Name, "PrimaryFunctionButton", System.StringComparison.OrdinalIgnoreCase))
			{
				// Marking the preview press handled keeps later handlers along the route from
				// processing it.
				e.Handled = true;
			}
		}
	}
}
