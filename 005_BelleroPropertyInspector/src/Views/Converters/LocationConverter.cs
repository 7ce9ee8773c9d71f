/*
 * Passes IPropertyValue objects through in both directions as the result of Clone, never as the
 * bound instance itself. Any other value, including null, becomes null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class LocationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var propertyValue = value as IPropertyValue;
            return propertyValue?.Clone();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var propertyValue = value as IPropertyValue;
            return propertyValue?.Clone();
        }
    }
}
