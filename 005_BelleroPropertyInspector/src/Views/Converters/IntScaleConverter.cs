using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.PropertyInspector.Views.Converters
{
    /// <summary>
    ///     Converter that scales an integer reference by the parameter.
    ///     Example: with parameter -1, 1 to -1 or -1 to 1
    /// </summary>
    public class IntScaleConverter : IValueConverter
    {
        /// <summary>
        ///     Multiples value by the parameter for view display.
        /// </summary>
        /// <param name="value">Reference number to multiply against</param>
        /// <param name="parameter">Multiplier</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double multiplier;
            // A missing or unparsable parameter leaves the value unscaled.
            if (!double.TryParse(parameter?.ToString() ?? string.Empty, out multiplier)) { multiplier = 1.0; }

            double refNumber;
            // Rounds to the nearest whole number; with parameter -1, 3 gives -3, and with 0.5, 7
            // gives 4, since Math.Round rounds halves to even.
            if (double.TryParse(value?.ToString() ?? string.Empty, out refNumber)) { return ((int)Math.Round(refNumber * multiplier, 0)); }

            return value;
        }

        /// <summary>
        ///     Multiples value by the reciprocal of the parameter against the user inputted value such that the return is with
        ///     respect to the parameter value.
        /// </summary>
        /// <param name="value">User inputted value</param>
        /// <param name="parameter">Reference number as a parameter</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double scale;
            if (!double.TryParse(parameter?.ToString() ?? string.Empty, out scale)) { scale = 1.0; }
            // A zero scale would divide by zero, so the value is passed back unchanged.
            if (!scale.Equals(0.0))
            {
                // Divides by the scale to undo Convert; with parameter -1, -3 gives 3.
                if (double.TryParse(value?.ToString() ?? string.Empty, out double refNumber)) { return ((int)Math.Round(refNumber / scale, 0)); }
            }
            return value;
        }
    }
}
