/*
 * A cells presenter that copies the owning grid's hierarchy flag onto each cell container it hands
 * out or accepts. DataGrid is set by DataGridRowEx when the row's template is applied, so while it
 * is still null both overrides leave cells untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridCellsPresenterEx : DataGridCellsPresenter
	{
		internal DataGrid DataGrid { get; set; }

		static DataGridCellsPresenterEx()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridCellsPresenterEx),
				new FrameworkPropertyMetadata(typeof(DataGridCellsPresenterEx)));
		}

		/// <summary>
		/// An item that is already a DataGridCell gets the flag here, because such an item may
		/// serve as its own container and skip GetContainerForItemOverride.
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			if (item is DataGridCell cell && DataGrid != null)
			{
				DataGridEx.SetIsHierarchyEnabled(cell, DataGridEx.GetIsHierarchyEnabled(DataGrid));
			}

			return base.IsItemItsOwnContainerOverride(item);
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			var dataGridCell = (DataGridCell) base.GetContainerForItemOverride();
			if (DataGrid != null)
			{
				DataGridEx.SetIsHierarchyEnabled(dataGridCell, DataGridEx.GetIsHierarchyEnabled(DataGrid));
			}

			return dataGridCell;
		}
	}
}
