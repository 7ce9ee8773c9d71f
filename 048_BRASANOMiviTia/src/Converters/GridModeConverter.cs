/*
 * Combines two booleans, show and standard, into a GridMode. Hidden gives None, shown and standard
 * gives Line, and shown but not standard gives Dot. A null array or a count other than two gives
 * None, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BRASANO.MiviTia.GraphicsDrawing;

namespace BRASANO.MiviTia.Converters
{
    public class GridModeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                return GridMode.None;
            }

            // Both entries must be boxed bools. A null or unset entry throws at these casts
            // instead of falling back to None.
            bool isShow = (bool)values[0];
            bool isStandard = (bool)values[1];

            if (isShow)
            {
                return isStandard ? GridMode.Line : GridMode.Dot;
            }

            return GridMode.None;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
