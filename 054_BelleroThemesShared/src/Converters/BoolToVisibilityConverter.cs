/*
 * Maps a bool to one of two configurable Visibility values, Visible for true and Hidden for false
 * by default, and maps back by testing equality with TrueValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Bellero.ThemesShared.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public BoolToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            // Hidden keeps the layout space; set FalseValue to Collapsed to drop it.
            FalseValue = Visibility.Hidden;
        }

        public Visibility FalseValue { get; set; }

        public Visibility TrueValue { get; set; }

        // Boolean to Visibility
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return boolValue ? TrueValue : FalseValue;
            }

            // failsafe for null instances
            return FalseValue;
        }

        // Visibility to Boolean
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value not equal to TrueValue, null included, converts back to false.
            if (Equals(value, TrueValue))
            {
                return true;
            }

            return false;
        }
    }
}
