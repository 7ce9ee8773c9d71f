/*
 * A WPF converter that turns a bound value into an int by parsing its string form; for example,
 * "3" gives 3. The reverse direction returns the value's string, or null for null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Utilities;

namespace Bellero.Modules.LanguageTable
{
    [CoverageExcludeAttribute]

    public class PropertyValueToSelectedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int c = 0;
            if (value != null)
            {
                // TryParse sets c to 0 for text that cannot be parsed, such as "abc" or "2.5".
                int.TryParse(value.ToString(), out c);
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
