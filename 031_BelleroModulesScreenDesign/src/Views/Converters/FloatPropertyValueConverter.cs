/*
 * Converts a DoubleValue property value to its number for display and parses edited input back
 * into a new DoubleValue; a bound property shows its fallback value instead.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    public class FloatPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DoubleValue propertyValue:
                    return propertyValue.Data;
                case IBinding binding:
                    return (binding.FallbackValue as DoubleValue)?.Data;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing uses the value's ToString text with the current culture, not the culture
            // argument; text that does not parse, such as an empty field, yields null.
            if (value != null && double.TryParse(value.ToString(), out var data))
            {
                return new DoubleValue(data);
            }
            return null;
        }
    }
}
