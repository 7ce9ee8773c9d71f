using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Bellero.PropertyInspector.Views.Converters
{
    /// <summary>
    ///     IValue Converter class that converts a string value to a visibility value.
    /// </summary>
    public class EmptyStringVisibilityConverter : IValueConverter
    {
        /// <summary>
        ///     Convert a <see cref="string" /> to a <see cref="Visibility" />.
        /// </summary>
        /// <param name="value">Value string to determine if visible.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-string value counts as empty through the "as" cast and collapses the
            // element.
            return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
