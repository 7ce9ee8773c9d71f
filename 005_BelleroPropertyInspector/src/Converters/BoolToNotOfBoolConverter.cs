/*
 * Inverts a boolean-like value. It formats the input as an invariant string, parses it with
 * TryParseToBoolean and returns the negation; a null input gives false. When parsing fails, the
 * method returns whatever the parse left in its out value. ConvertBack returns null for every
 * input.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Shared.Extensions;

namespace Bellero.PropertyInspector.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BoolToNotOfBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            var source = System.Convert.ToString(value, CultureInfo.InvariantCulture);

            return source.TryParseToBoolean(out var convertedValue)
                ? !convertedValue
                : convertedValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
