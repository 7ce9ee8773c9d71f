/*
 * Multi-binding converter that marks a language entry as checked when both bound values are
 * cultures with the same name; any other input gives false, and back-conversion returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.Main.Desktop
{
	public class AppLanguageSelectedToCheckedConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values[0] is CultureInfo && values[1] is CultureInfo)
			{
				// Comparing names instead of instances means two separate CultureInfo objects for
				// one culture still count as a match.
				return ((CultureInfo)values[0]).Name == ((CultureInfo)values[1]).Name;
			}

			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
