/*
 * Three WPF value converters for the alarm views. One turns a message view model or string into
 * display text, one turns a string into a double, and one turns a trigger view model into its
 * variable name. Only StringToDoubleConverter converts back; the other two throw when a binding
 * writes back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Modules.Alarm.ViewModels;

namespace Bellero.Modules.Alarm.Converters
{
    class MessageToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                return value;
            }
            else
            {
                // Null, any non-string value that is not an IMessageViewModel, and a null
                // DirectMessage all show as an empty string.
                return (value as IMessageViewModel)?.DirectMessage ?? string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StringToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string stringValue))
            {
                return 0.0;
            }

            // TryParse uses the current thread culture, not the culture argument. Under an en-US
            // culture "2.5" gives 2.5, while text such as "abc" gives 0.0.
            if (Double.TryParse(stringValue, out var result))
            {
                return result;
            }

            return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writes the number back as its ToString text in the current culture; null stays null.
            return value == null ? null : value.ToString();
        }
    }

    public sealed class VariableToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or anything that is not an ITriggerViewModel yields an empty string.
            if (!(value is ITriggerViewModel variable))
            {
                return string.Empty;
            }

            return variable.VariableName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
