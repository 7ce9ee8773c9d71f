/*
 * Converts the same way in both binding directions: an IPropertyValue is replaced by the result of
 * its Clone call, and any other value, null included, becomes null.
 */
namespace Bellero.PropertyInspector.Views.Converters
{
    using System.Windows.Data;
    using System;
    using Bellero.SharedInterfaces.Interfaces;

    public class ListPropertyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var propertyValue = value as IPropertyValue;
            if (propertyValue == null)
                return null;

            return propertyValue.Clone();
        
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var propertyValue = value as IPropertyValue;
            if (propertyValue == null)
                return null;

            // The source receives Clone's result rather than the object the target passed back.
            return propertyValue.Clone();
        }

        #endregion
    }
}
