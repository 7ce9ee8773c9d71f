/*
 * WPF value converter that maps a Color to its position in an array of brushes passed as the
 * converter parameter, and maps a position back to a Color. Anything that does not fit yields -1
 * in one direction and White in the other.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Infrastructure.Helpers
{
    
    public class BrushToArrayIndexConverter : IValueConverter
    {
        #region IValueConverter Members
        // converts from one type to another
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color color;
            if (value is Color)
            {
                color = (Color)value;
            }
            else
            {
                return -1;
            }
            // A colour that matches no SolidColorBrush falls back to a new brush that is not in
            // the array, so IndexOf yields -1. When colours repeat, the first match wins.
            if (parameter is Array array)
            {
                SolidColorBrush solidColorBrush = array.OfType<SolidColorBrush>().FirstOrDefault(x => x.Color == color) ?? new SolidColorBrush();
                return Array.IndexOf(array, solidColorBrush);
            }
            return -1;
        }

        // converts back, from the new type to the origonal type, may not always be applicable
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Colors.White;
            }

            if (parameter is Array)
            {
                var array = (Array)parameter;
                // The cast throws if value is boxed as anything other than int. An out-of-range
                // index, such as 5 for a three-brush array, falls through to White.
                int index = (int)value;
                if (0 <= index && index < array.Length)
                {
                    return (array.GetValue((int)value) as SolidColorBrush)?.Color ?? Colors.White;
                }
            }
            return Colors.White;
        }
        #endregion
    }
}
