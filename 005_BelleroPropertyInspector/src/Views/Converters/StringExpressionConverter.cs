/*
 * Converts between an expression property and its text through
 * PropertyFactory.GetExpressionPropertyValue. That method returns the text through its out
 * argument and the property as its result.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class StringExpressionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = string.Empty;

            // Only the out text is used here; the method's return value is discarded.
            PropertyFactory.GetExpressionPropertyValue(value, out path, "");
            return path;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            string returnValue;
            // Null and empty text both pass an empty string. ConvertBack always passes null as the
            // value and returns the built property.
            if (string.IsNullOrEmpty(path))
            {
                return PropertyFactory.GetExpressionPropertyValue(null, out returnValue, "");
            }
           
            return PropertyFactory.GetExpressionPropertyValue(null, out returnValue, path);
        }
    }
}
