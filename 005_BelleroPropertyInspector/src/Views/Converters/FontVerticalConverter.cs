/*
 * Maps a boolean vertical-text flag to the enum name shown in the view, and maps that name back to
 * the flag.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.PropertyInspector.Defines;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class FontVerticalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an explicit false gives "Horizontal"; null and true both give "Vertical".
            if (value != null && (bool) value == false)
            {
                return FontVerticalEnum.Horizontal.ToString();
            }
            return FontVerticalEnum.Vertical.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) {  return null; }
            // The match is by name, so any string other than the Vertical name, such as
            // "Horizontal", becomes false.
            if (value.ToString() == FontVerticalEnum.Vertical.ToString())
            {
                return true;
            }
            return false;
        }
    }
}
