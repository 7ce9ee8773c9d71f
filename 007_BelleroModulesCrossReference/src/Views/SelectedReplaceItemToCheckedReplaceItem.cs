/*
 * Decides whether a menu item shows as checked. values[0] is the MenuItem and values[1] the
 * selected ReplaceModel; the result is true when the item's ReplaceModel has the same Name.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Bellero.Modules.CrossReference.ViewModels;

namespace Bellero.Modules.CrossReference.Views
{
	public class SelectedReplaceItemToCheckedReplaceItem : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values == null)
				throw new ArgumentNullException("values");

			// At least two values are expected; either one being null gives false.
			if (values[0] == null || values[1] == null)
				return false;

			var menuItem = values[0] as MenuItem;
			if (menuItem == null)
				return false;

			var model = menuItem.DataContext as ReplaceModel;
			if (model != null)
			{
				var replaceModel = values[1] as ReplaceModel;
				if (replaceModel != null)
				{
					return Equals(model.Name, replaceModel.Name);
				}
			}
			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			// No values are converted back.
			return Array.Empty<object>();
		}
	}
}
