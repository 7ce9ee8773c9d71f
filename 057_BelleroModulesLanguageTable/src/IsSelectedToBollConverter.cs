/*
 * A WPF converter that turns a bound value into a bool by parsing its string form; for example,
 * "True" gives true. The reverse direction returns the value's string, or null for null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Bellero.Utilities;

namespace Bellero.Modules.LanguageTable
{
    [CoverageExcludeAttribute]
    public class IsSelectedToBollConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            bool c = false;
            if (value != null)
            {
                // For null or text that cannot be parsed, such as "yes", c remains false.
                bool.TryParse(value.ToString(), out c);
            }
            return c;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            return value.ToString();
        }
    }
}
