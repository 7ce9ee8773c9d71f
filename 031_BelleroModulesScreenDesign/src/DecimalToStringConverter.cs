using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    ///     Decimal to string converter
    /// </summary>
    [ValueConversion(typeof(decimal?), typeof(string))]
    public sealed class DecimalToStringConverter : IValueConverter
    {
        /// <summary>
        ///     Convert decimal to string
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture info</param>
        /// <returns>String</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source shows as empty text rather than the literal "null" or a binding error.
            if (value == null)
            {
                return string.Empty;
            }

            // The value is parsed from its string form with the current culture; text that is not
            // a decimal is passed through unchanged so the target still shows something.
            if (!decimal.TryParse(value.ToString(), out decimal dec))
            {
                return value;
            }

            // The converter parameter is used as the numeric format string; with no parameter the
            // empty format gives the general format, e.g. 1.50 shows as "1.50".
            string format = parameter == null ? string.Empty : parameter.ToString();
            // Output always uses the invariant culture, so a decimal point is shown even where the
            // culture's separator is a comma.
            return dec.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Convert string to decimal
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture info</param>
        /// <returns>Decimal</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Unparseable or empty text becomes null, which suits a nullable decimal source.
            if (decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dec))
            {
                return dec;
            }

            return null;
        }
    }
}
