/*
 * Converts between a fraction and a whole-number percentage, with Inverse swapping which direction
 * Convert and ConvertBack take. ConvertToInt multiplies by 100 and rounds, ConvertToDouble divides
 * by 100, and both parse other inputs through an invariant-culture string and fall back to the
 * double 100 when parsing fails.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Shared.Extensions;

namespace Bellero.ThemesShared.Converters
{
    public class IntToPercentageConverter : IValueConverter
    {
        private const double DoubleHundred = 100;
        private const double IntHundred = 100;

        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Inverse)
            {
                return ConvertToInt(value);
            }

            return ConvertToDouble(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Inverse)
            {
                return ConvertToDouble(value);
            }

            return ConvertToInt(value);
        }

        private static object ConvertToInt(object value)
        {
            var stringValue = System.Convert.ToString(value, CultureInfo.InvariantCulture);

            // Example: 0.256 becomes 25.6 and rounds to 26; Math.Round uses banker's rounding, so
            // 0.125 gives 12.
            if (value is double result)
            {
                return (int) Math.Round(result * DoubleHundred);
            }

            if (stringValue.TryParseToDouble(out var doubleValue))
            {
                return (int) Math.Round(doubleValue * DoubleHundred);
            }

            // The fallback returns a double even though this path otherwise yields an int.
            return DoubleHundred;
        }

        private static object ConvertToDouble(object value)
        {
            if (value is int result)
            {
                // Example: 45 becomes 0.45; IntHundred is a double, so the division does not
                // truncate.
                return result / IntHundred;
            }

            if (value is double value1)
            {
                return value1 / DoubleHundred;
            }

            var stringValue = System.Convert.ToString(value, CultureInfo.InvariantCulture);

            if (stringValue.TryParseToDouble(out var doubleValue))
            {
                return doubleValue / DoubleHundred;
            }

            return DoubleHundred;
        }
    }
}
