using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Bellero.UI.Shared.Converters
{
    /// <summary>
    /// Between a variable value's stored text (the source) and the typed value its editor shows (the target type):
    /// dates are read and written in <see cref="DateTimeFormat"/>, every other value in the invariant culture, so the
    /// stored text does not depend on the user's locale. Text that is empty or does not read as the type leaves the
    /// editor's value as it is.
    /// </summary>
    public class StringToVariableTypeConverter : IValueConverter
    {
        public string DateTimeFormat { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string text) || targetType == null || targetType.IsAssignableFrom(typeof(string)))
            {
                return value;
            }

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            try
            {
                if (type == typeof(DateTime))
                {
                    return string.IsNullOrEmpty(DateTimeFormat)
                        ? DateTime.Parse(text, CultureInfo.InvariantCulture)
                        : DateTime.ParseExact(text, DateTimeFormat, CultureInfo.InvariantCulture);
                }

                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
            catch (OverflowException)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date && !string.IsNullOrEmpty(DateTimeFormat)
                ? date.ToString(DateTimeFormat, CultureInfo.InvariantCulture)
                : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
