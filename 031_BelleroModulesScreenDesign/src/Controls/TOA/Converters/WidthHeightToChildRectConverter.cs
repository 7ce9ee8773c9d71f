/*
 * A multi-binding converter that builds a strip along the bottom of an element from its width and
 * height. The converter parameter gives the strip's thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Converters
{
    public class WidthHeightToChildRectConverter : IMultiValueConverter
    {
        /// <see cref="System.Windows.Data.IMultiValueConverter.Convert" />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs exactly two values, width then height; anything else gives an empty Rect.
            if (values == null || values.Length != 2)
            {
                return Rect.Empty;
            }

            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return Rect.Empty;
            }

            // The parameter must be a number in invariant-culture form, such as "5".
            var t = double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);

            var width = (double)values[0];
            var height = (double)values[1];

            // For example, width 100, height 50 and t = 5 give Rect(0, 45, 115, 5): a strip t high
            // along the bottom edge that reaches 3t past the width.
            return new Rect(0, height - t, width + (t * 3), t);
        }

        /// <see cref="System.Windows.Data.IMultiValueConverter.ConvertBack" />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
