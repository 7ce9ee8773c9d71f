using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;

namespace Bellero.Infrastructure.Converters.ColorControls
{
    /// <summary>
    /// The label of a colour: "ID:n" for a colour id, "RGB:#RRGGBB" for a direct colour, the form
    /// "type:name" the inspector shows for a bound colour; anything else gives an empty label.
    /// </summary>
    public class ColorElementToLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var colorElement = value as ColorElement;
            if (colorElement == null)
            {
                return string.Empty;
            }

            if (colorElement.IsIndirect)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", ColorSelectorType.ID, colorElement.ColorIndex);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}:#{1:X6}", ColorSelectorType.RGB, colorElement.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
