/*
 * Shows a bound element only when its value is non-null; converting back is unsupported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Bellero.Infrastructure.Helpers
{
    public sealed class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Collapsed removes the element from layout; any non-null value, even an empty string,
            // is Visible.
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
