/*
 * Converts any bound value to true when its string form is null or empty, for bindings that need
 * to test for missing text.
 */
using System;
using System.Windows.Data;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// 此轉換器 - 當目標為字串時使用轉換器檢查值是否為null時使用
    /// </summary>
    public class IsNullStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives true through the null-conditional ToString; 0 gives false because
            // its string form is "0".
            return string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null, so the converter works in one direction only.
            return null;
        }
    }
}
