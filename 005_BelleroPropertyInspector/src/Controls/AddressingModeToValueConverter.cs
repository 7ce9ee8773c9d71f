/*
 * Turns an AddressingMode into a lower or upper address bound for a binding, shifting the span 0
 * to 65535 by the mode's integer value. Conversion back just returns null.
 */
using System;
using System.Windows.Data;

using Bellero.PropertyInspector.ViewModels;

namespace Bellero.PropertyInspector.Controls
{
    public class AddressingModeToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is AddressingMode addressingMode)
            {
                string parameterText = parameter?.ToString();

                // With a mode value N, a parameter of "min" in any case gives N, and any other or
                // null parameter gives 65535 + N.
                return (string.Equals(parameterText, "min", StringComparison.OrdinalIgnoreCase)
                            ? 0
                            : 65535) + (int)addressingMode;
            }

            return 0;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
