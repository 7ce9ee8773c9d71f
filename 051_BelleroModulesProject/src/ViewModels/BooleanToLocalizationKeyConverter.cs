/*
 * Converts a boolean binding value into the localization key "ENABLE" or "DISABLE" for display.
 */
using System;
using System.Windows.Data;

namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// Representation of values as LocalizationKeys.
    /// </summary>
    public class BooleanToLocalizationKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-bool value, including null, maps to "DISABLE".
            return value is bool && (bool) value ? "ENABLE" : "DISABLE";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
