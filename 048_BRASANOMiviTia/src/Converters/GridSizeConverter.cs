/*
 * Builds a Size from two int values, width then height. A null array or a count other than two
 * gives a zero Size, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BRASANO.MiviTia.Converters
{
    public class GridSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                return new Size();
            }

            // The entries must be boxed ints, not doubles, or these unboxing casts throw. A
            // negative width or height makes the Size constructor throw ArgumentException.
            var width = (int)values[0];
            var heigth = (int)values[1];

            return new Size(width, heigth);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
