/*
 * Converts between string property values and text: a StringValue shows its Data and edited text
 * becomes a new StringValue, while non-string input gives null both ways.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    public class StringPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is StringValue)
            {
                return (value as StringValue).Data;
            }

            if (value is IBinding)
            {
                // A binding shows its fallback's Data when the fallback is a StringValue;
                // otherwise the as-cast yields null and ?. returns null.
                return ((ValueProperty<string>)((value as IBinding).FallbackValue as StringValue))?.Data;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            string str = value as string;
            if (str == null)
            {
                return null;
            }

            return new StringValue(str);
        }
    }
}
