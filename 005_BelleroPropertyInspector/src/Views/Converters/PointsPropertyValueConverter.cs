/*
 * Shows a points property as text and turns edited text back into a points value. A binding is
 * shown by its fallback value's text and anything else by its own ToString. Null becomes an empty
 * string. On the way back, only strings are handed to PropertyHelper.GetPointsValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    /// <summary>
    ///     Converts an IUIPropertyValue to its string value
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class PointsPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For a binding, the fallback value's text is shown rather than the binding itself. A
            // binding with no fallback value shows an empty string.
            if (value is IBinding)
            {
                var iPropertValue = ((IBinding)value).FallbackValue;
                if (iPropertValue == null)
                {
                    return "";
                }
                return iPropertValue.ToString();
            }

            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        /// <summary>
        ///     Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var pointsText = value as string;
            // Non-string input, including null, returns null and never reaches the parser.
            if (pointsText == null)
            {
                return null;
            }

            return PropertyHelper.GetPointsValue(pointsText);
        }
    }
}
