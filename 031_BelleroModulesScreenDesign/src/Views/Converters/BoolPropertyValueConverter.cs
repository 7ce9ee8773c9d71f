/*
 * Converts between a BoolValue property value and a plain bool for WPF binding; a property holding
 * a binding shows its fallback value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    public class BoolPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BoolValue)
            {
                return (value as BoolValue)?.Data;
            }

            if (value is IBinding)
            {
                // A bound property whose fallback is not a BoolValue shows null.
                return ((value as IBinding).FallbackValue as BoolValue)?.Data;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A non-null value that is not a bool makes this cast throw.
            return new BoolValue((bool)value);
        }
    }
}
