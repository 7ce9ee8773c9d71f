/*
 * A multi-binding converter that builds a Rect from a width and a height, with an optional X and Y
 * offset.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Converters
{
    public class WidthHeightToRectConverter : IMultiValueConverter
    {
        /// <see cref="System.Windows.Data.IMultiValueConverter.Convert" />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs at least width and height; fewer values, or any unset value, give an empty
            // Rect.
            if (values == null || values.Length < 2)
            {
                return Rect.Empty;
            }

            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return Rect.Empty;
            }

            var x = 0.0;
            var y = 0.0;
            var width = (double)values[0];
            var height = (double)values[1];

            // The third and fourth values are optional offsets, parsed from their string form with
            // the current culture. A missing or unparseable value leaves 0. For example, (100, 40,
            // "10", null) gives Rect(10, 0, 100, 40).
            if (values.Length > 2)
            {
                double.TryParse(values[2]?.ToString(), out x);
            }

            if (values.Length > 3)
            {
                double.TryParse(values[3]?.ToString(), out y);
            }

            return new Rect(x, y, width, height);
        }

        /// <see cref="System.Windows.Data.IMultiValueConverter.ConvertBack" />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
