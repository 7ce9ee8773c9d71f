/*
 * WPF multi-value converter that passes all bound values on as one array object, for example as a
 * single command parameter. Converting back is not supported.
 */
using Bellero.Utilities;
using System;
using System.Globalization;
using System.Windows.Data;
namespace Bellero.Modules.LanguageTable.ViewModels
{
    //convert multiple parameters into array
    [CoverageExclude]
    public class TransConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns a new shallow copy, not the array that was passed in.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
