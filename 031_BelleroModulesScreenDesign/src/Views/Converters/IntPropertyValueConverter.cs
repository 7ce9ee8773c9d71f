/*
 * Turns a LongValue, or a binding's fallback LongValue, into the plain long a WPF control
 * displays, and turns entered text back into a new LongValue. ConvertBack can also apply a range
 * check given by the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    public class IntPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LongValue)
            {
                return (value as LongValue)?.Data;
            }
            else if (value is IBinding)
            {
                // For a binding, the fallback value is shown, and a fallback that isn't a
                // LongValue gives null.
                return ((value as IBinding)?.FallbackValue as LongValue)?.Data;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null )
            {
                long backValue;
                if (long.TryParse(value.ToString(), out backValue))
                {
                    // The parameter is read as "min|max", and without exactly two parts no range
                    // check is done.
                    var values = parameter.ToString().Split('|');
                    if (values.Length == 2)
                    {
                        long min;
                        // If a bound doesn't parse, TryParse leaves it as 0.
                        long.TryParse(values[0], out min);
                        long max;
                        long.TryParse(values[1], out max);
                        // A value out of range is reset to zero rather than clamped, so with
                        // "1|10" an input of 15 becomes 0.
                        if (backValue > max || backValue < min)
                        {
                            backValue = 0;
                        }
                    }
                    return new LongValue(backValue);
                }
            }
            // A null value, a null parameter or text that isn't a long all give null.
            return null;
        }
    }
}
