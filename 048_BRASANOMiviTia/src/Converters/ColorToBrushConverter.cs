/*
 * Converts a Color into a new SolidColorBrush for one-way bindings. A null value gives a brush of
 * default Color, which is fully transparent, and ConvertBack throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BRASANO.MiviTia.Converters
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return new SolidColorBrush(new Color());
            }

            // A non-null value that is not a Color throws InvalidCastException at this unboxing
            // cast.
            return new SolidColorBrush((Color)value);
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
