/*
 * Resets the highlight of a list box's item containers to a transparent background and black text.
 */
namespace Bellero.Infrastructure.Helpers
{
	using System.Windows.Controls;
	using System.Windows.Media;
	using Bellero.Utilities;

	[CoverageExclude]
	public static class ListBoxHelper
	{
		public static void ClearVirtualSelection(ListBox listBox)
		{
			var count = listBox.Items.Count;
			for (var i = 0; i < count; i++)
			{
				var item = listBox.Items[i];

				if (item == null)
					continue;

				// Only items that currently have a generated container are reset; for other items
				// this returns null and they are skipped.
				var listBoxItem = listBox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;

				if (listBoxItem != null)
				{
					listBoxItem.Background = Brushes.Transparent;
					listBoxItem.Foreground = Brushes.Black;
				}
			}
		}
	}
}
