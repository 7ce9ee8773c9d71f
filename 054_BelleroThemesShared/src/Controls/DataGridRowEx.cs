/*
 * A data grid row that carries the tree-view state used by DataGridEx. This covers whether the row
 * has children, whether it is expanded, its depth, and a read-only selection flag. The row passes
 * its grid to its cells presenter when the template is applied. It recomputes IsSelectedEx from
 * the grid's SelectedRanges during arrange. It reports expansion changes back to the grid once
 * loaded. FocusCell brings a cell into view, focuses it, and can optionally begin editing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridRowEx : DataGridRow
	{
		public static readonly DependencyProperty HasItemsProperty;
		private static readonly DependencyPropertyKey IsSelectedExPropertyKey;
		public static readonly DependencyProperty IsSelectedExProperty;
		public static readonly DependencyProperty IsExpandedProperty;
		public static readonly DependencyProperty LevelProperty;

		static DataGridRowEx()
		{
			HasItemsProperty = DependencyProperty.RegisterAttached(
				"HasItems",
				typeof(bool),
				typeof(DataGridRowEx));

			IsSelectedExPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
				"IsSelectedEx",
				typeof(bool),
				typeof(DataGridRowEx),
				new FrameworkPropertyMetadata(false));
			IsSelectedExProperty = IsSelectedExPropertyKey.DependencyProperty;

			// IsExpanded binds two-way by default and pushes changes at once, so a bound item's
			// expansion state follows the row without extra binding settings.
			IsExpandedProperty = DependencyProperty.RegisterAttached(
				"IsExpanded",
				typeof(bool),
				typeof(DataGridRowEx),
				new FrameworkPropertyMetadata(false, OnIsExpandedChanged)
				{
					BindsTwoWayByDefault = true,
					DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});

			LevelProperty = DependencyProperty.RegisterAttached(
				"Level",
				typeof(int),
				typeof(DataGridRowEx));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridRowEx),
				new FrameworkPropertyMetadata(typeof(DataGridRowEx)));
		}

		private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Changes before the row is loaded, such as from the initial binding, do not notify
			// the grid.
			if (d is DataGridRowEx row && row.IsLoaded)
			{
				row._dataGrid?.OnIsExpanded(row);
			}
		}

		private readonly DataGridEx _dataGrid;
		private bool _updatedSelectionFirstTime;
		private object _item;
		private DataGridCellsPresenterEx _cellsPresenter;
		private VirtualizingPanel _cellPanel;

		public bool HasItems
		{
			get => (bool) GetValue(HasItemsProperty);
			set => SetValue(HasItemsProperty, value);
		}

		public bool IsExpanded
		{
			get => (bool) GetValue(IsExpandedProperty);
			set => SetValue(IsExpandedProperty, value);
		}

		public int Level
		{
			get => (int) GetValue(LevelProperty);
			set => SetValue(LevelProperty, value);
		}

		public bool IsSelectedEx
		{
			get => (bool) GetValue(IsSelectedExProperty);
			internal set => SetValue(IsSelectedExPropertyKey, value);
		}

		public bool IsRowSelected => IsSelectedEx;

		public DataGridRowEx(DataGridEx dataGrid)
		{
			_dataGrid = dataGrid ?? throw new ArgumentNullException(nameof(dataGrid));
		}

		internal DataGridEx DataGrid => _dataGrid;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The old presenter is unhooked before a new template part is taken, so it stops
			// copying the grid's flag.
			if (_cellsPresenter != null)
			{
				_cellsPresenter.DataGrid = null;
			}
			
			_cellsPresenter = GetTemplateChild("PART_CellsPresenter") as DataGridCellsPresenterEx;
			if (_cellsPresenter != null)
			{
				_cellsPresenter.DataGrid = _dataGrid;
			}
		}

		/// <inheritdoc />
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			var size = base.ArrangeOverride(arrangeBounds);

			// The row updates the first time, and again whenever it has been reused for a
			// different item; otherwise arrange passes skip the lookup.
			if (!_updatedSelectionFirstTime || _item != Item)
			{
				UpdateIsSelected();
			}
			
			return size;
		}

		private void UpdateIsSelected()
		{
			int index = GetIndex();
			if (index < 0)
				return;

			// A row reporting index 0 only goes on if it is the container the grid's generator
			// holds for index 0, so another row that also reports 0 does not take that index's
			// selection state.
			if (index == 0)
			{
				var firstRow = _dataGrid.ItemContainerGenerator.ContainerFromIndex(0) as DataGridRowEx;
				if (firstRow == null)
					return;

				if (this != firstRow)
					return;
			}

			// The flag is selected by index in SelectedRanges, not by the base IsSelected
			// property.
			IsSelectedEx = _dataGrid.SelectedRanges.Contains(index);
			_item = Item;

			_updatedSelectionFirstTime = true;
		}

		public void FocusCell(int index, bool beginEdit)
		{
			if (_cellsPresenter == null)
				return;

			// A negative index, such as the -1 passed when sorting, becomes the first cell.
			if (index < 0)
				index = 0;

			// The panel is looked up once and cached; scrolling the index into view first lets the
			// cell's container be created before it is fetched.
			if (_cellPanel == null)
				_cellPanel = this._cellsPresenter.GetVisualChild<VirtualizingPanel>();
			if (_cellPanel != null)
				_cellPanel.BringIndexIntoViewPublic(index);

			// Focus waits for Loaded priority so that layout after BringIndexIntoView has produced
			// the container; if it still does not exist, nothing happens.
			Dispatcher.InvokeAsync(() =>
			{
				if (!(_cellsPresenter.ItemContainerGenerator.ContainerFromIndex(index) is UIElement uielem))
					return;
				uielem.Focus();

				if (beginEdit)
					Dispatcher.InvokeAsync(new Func<bool>(_dataGrid.BeginEdit), DispatcherPriority.ContextIdle);
			}, DispatcherPriority.Loaded);
		}

		public DataGridCell GetCell(int index) => _cellsPresenter?.ItemContainerGenerator.ContainerFromIndex(index) as DataGridCell;

	}
}
