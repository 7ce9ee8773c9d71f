/*
 * Negates double values in both directions, so applying it twice restores the input; any other
 * value, including null or a boxed int, passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.ThemesShared.Converters
{
    public class InverseDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double val)
            {
                // Example: 12.5 becomes -12.5.
                return -1 * val;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double val)
            {
                return -1 * val;
            }

            return value;
        }
    }
}
