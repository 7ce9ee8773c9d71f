/*
 * Attached behavior that keeps one grid column per language table in a BaseGridView's DataGrid.
 * When Tables is set, or when the behavior attaches, it drops every language table column and adds
 * one per table in list order. If the list raises change notifications, it subscribes to them
 * after detaching from the old list. Later changes remove columns whose table ids left the list
 * and insert new ones by table Order; a Reset only clears the table columns. Columns of other
 * types, such as the ID column, are never touched.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bellero.Core.Controls;
using Bellero.Modules.LanguageTable.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Microsoft.Xaml.Behaviors;

namespace Bellero.Modules.LanguageTable.Views;

public class LanguageTableDataGridBehavior : Behavior<BaseGridView>
{
	public IList<LanguageTableItem> Tables
	{
		get => (IList<LanguageTableItem>)GetValue(TablesProperty);
		set => SetValue(TablesProperty, value);
	}

	public DataTemplate HeaderTemplate
	{
		get => (DataTemplate)GetValue(HeaderTemplateProperty);
		set => SetValue(HeaderTemplateProperty, value);
	}

	public static readonly DependencyProperty TablesProperty =
		DependencyProperty.Register(
			"Tables",
			typeof(IList<LanguageTableItem>),
			typeof(LanguageTableDataGridBehavior),
			new PropertyMetadata(OnTablesChanged));

	public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(LanguageTableDataGridBehavior));

	protected override void OnAttached()
	{
		base.OnAttached();

		// Handles a Tables value bound before attachment, when OnTablesChanged returned early
		// because AssociatedObject was still null.
		InitializeTables(null, Tables);
	}

	private static void OnTablesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is LanguageTableDataGridBehavior behavior)
		{
			behavior.InitializeTables(e.OldValue as IList<LanguageTableItem>, e.NewValue as IList<LanguageTableItem>);
		}
	}

	private void InitializeTables(IList<LanguageTableItem> oldTables, IList<LanguageTableItem> newTables)
	{
		if (oldTables is INotifyCollectionChanged oldCollection)
		{
			// Detaching here stops changes to a replaced list from editing this grid.
			oldCollection.CollectionChanged -= OnTablesCollectionChanged;
		}

		InitializeTables(newTables);
	}

	private void InitializeTables(IList<LanguageTableItem> newTables)
	{
		if (AssociatedObject is null)
		{
			return;
		}

		var dataGrid = AssociatedObject.DataGrid;
		dataGrid.Columns.RemoveAll(x => x is LanguageTableDataGridColumn);

		if (newTables is null)
		{
			return;
		}

		foreach (var languageTableItem in newTables)
		{
			var dataColumn = GetDataColumn(languageTableItem);
			dataGrid.Columns.Add(dataColumn);
		}

		if (newTables is not INotifyCollectionChanged newCollection)
		{
			return;
		}

		// Removing first keeps the handler attached once when the same list is initialized more
		// than once.
		newCollection.CollectionChanged -= OnTablesCollectionChanged;
		newCollection.CollectionChanged += OnTablesCollectionChanged;
	}

	/// <summary>
	/// The table item itself becomes the header, which GetIndexToInsert later reads back to find
	/// each column's Order.
	/// </summary>
	private DataGridBoundColumn GetDataColumn(Core.TabManagement.GridViewItem languageTableItem)
	{
		var dataColumn = new LanguageTableDataGridColumn(languageTableItem.UniqueId)
		{
			Header = languageTableItem,
			HeaderTemplate = HeaderTemplate
		};

		FilterControl.SetAllowFilter(dataColumn, false);

		return dataColumn;
	}

	private void OnTablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		if (AssociatedObject is null)
		{
			return;
		}

		var dataGrid = AssociatedObject.DataGrid;
		if (e.Action == NotifyCollectionChangedAction.Reset)
		{
			dataGrid.Columns.RemoveAll(x => x is LanguageTableDataGridColumn);
			return;
		}

		// Replace and Move notifications carry both old and new items, so matching columns are
		// removed first and then re-added at their Order position.
		var tablesRemoved = e.OldItems?.OfType<LanguageTableItem>();
		if (tablesRemoved is not null)
		{
			RemoveOldColumns(tablesRemoved, dataGrid);
		}

		var tablesAdded = e.NewItems?.OfType<LanguageTableItem>();
		if (tablesAdded is not null)
		{
			AddNewColumns(tablesAdded, dataGrid);
		}
	}

	private static void RemoveOldColumns(IEnumerable<LanguageTableItem> tablesRemoved, DataGrid dataGrid)
	{
		var tableIdSet = tablesRemoved.Select(x => x.UniqueId).ToHashSet();
		var columns = dataGrid.Columns;

		// The index only advances when a column is kept, because RemoveAt shifts the next column
		// into slot i.
		for (int i = 0; i < columns.Count;)
		{
			if (columns[i] is not LanguageTableDataGridColumn dataColumn)
			{
				++i;
				continue;
			}

			if (!tableIdSet.Contains(dataColumn.TableId))
			{
				++i;
				continue;
			}

			columns.RemoveAt(i);
		}
	}

	private void AddNewColumns(IEnumerable<LanguageTableItem> tablesAdded, DataGrid dataGrid)
	{
		foreach (var tableAdded in tablesAdded)
		{
			var dataColumn = GetDataColumn(tableAdded);

			// An index of -1 means no later-ordered column was found, so the column is appended.
			var index = GetIndexToInsert(dataGrid, tableAdded.Order);
			if (index != -1)
			{
				dataGrid.Columns.Insert(index, dataColumn);
			}
			else
			{
				dataGrid.Columns.Add(dataColumn);
			}
		}
	}

	/// <summary>
	/// Example: the ID column plus table columns with Order 1, 3, 5 at indexes 1 to 3; inserting
	/// Order 4 skips ID, passes 1 and 3, then at index 3 has previous 3 &lt; 4 and 5 &gt; 4, so it
	/// returns 3 and the column lands before Order 5.
	/// </summary>
	private static int GetIndexToInsert(DataGrid dataGrid, long currentIndex)
	{
		//  "ID" column will be at 0th index.
		long previousIndex = 0;

		for (int i = 0; i < dataGrid.Columns.Count; i++)
		{
			var header = dataGrid.Columns[i].Header as LanguageTableItem;
			if (header is null)
			{
				continue;
			}

			if (previousIndex < currentIndex &&
				header.Order > currentIndex)
			{
				return i;
			}

			previousIndex = header.Order;
		}

		return -1;
	}
}
