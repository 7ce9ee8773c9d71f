/*
 * Turns a ColorElement into a SolidColorBrush for display. The binding is one-way only, because
 * ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Bellero.CommonControls;

namespace Bellero.PropertyInspector.Views.Converters
{
    public sealed class ColorElementToBrushConverter : IValueConverter
    {
        /// <summary>
        ///     transform color element to brush
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ColorElement)
            {
                return new SolidColorBrush(((ColorElement) value).Color);
            }

            // Null or any other type gives a new brush with its default color rather than null.
            return new SolidColorBrush();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
