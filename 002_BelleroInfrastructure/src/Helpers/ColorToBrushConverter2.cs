/*
 * Wraps a WPF Color in a SolidColorBrush and unwraps it again; null input throws, and a value that
 * isn't a boxed Color fails the cast.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Infrastructure.Helpers
{
    public class ColorToBrushConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentException("value");

            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than a SolidColorBrush converts back to null.
            return (value as SolidColorBrush)?.Color;
        }
    }
}
