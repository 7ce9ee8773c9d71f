/*
 * Event data for a row being expanded or collapsed; Item and IsExpanded are read live from the
 * row, so they show its current state, not a copy.
 */
using System;
using System.Windows;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridRowExpansionChangedEventArgs : RoutedEventArgs
	{
		public object Item => DataGridRow.Item;

		public DataGridRowEx DataGridRow { get; }

		public bool IsExpanded => DataGridRow.IsExpanded;

		public DataGridRowExpansionChangedEventArgs(DataGridRowEx dataGridRow, RoutedEvent routedEvent, object source)
			: base(routedEvent, source)
		{
			DataGridRow = dataGridRow ?? throw new ArgumentNullException(nameof(dataGridRow));
		}
	}
}
