/*
 * Returns Visible when the bound element is laid out narrower than its unconstrained desired
 * width, and Collapsed for null or when it fits.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace  Bellero.PropertyInspector.Views.Converters
{
    public class TextBlockTrimmedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Visibility.Collapsed;
            (value as FrameworkElement)?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Measuring with infinite space makes DesiredSize the unclipped width. Desired must
            // exceed actual by more than 7 units: 100 actual against 106 desired gives Collapsed,
            // against 108 gives Visible.
            return ((FrameworkElement) value).ActualWidth < ((FrameworkElement) value).DesiredSize.Width-7 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
