/*
 * Shows the value unchanged. When writing back, it returns a clone of an IPropertyValue; anything
 * else, including null, becomes null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class StructPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var propertyValue = value as IPropertyValue;
            return propertyValue?.Clone();
        }
    }
}
