/*
 * Formats a colour for display as either an index reference or a hexadecimal value. A ColorElement
 * with a positive ColorIndex becomes "ID:" plus the index. Otherwise, "RGB:" is followed by the
 * string form of its Color minus the first three characters. A struct property is read through its
 * ColorIndexEnabled, Value and Transparency fields, and a value of any other type gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Core.Controls;
using Bellero.CommonControls;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.Scripting.Converters
{
    public class ColorValueToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ColorElement element)
            {
                if (element.ColorIndex > 0)
                {
                    return ColorString(true, element.ColorIndex, 0);
                }
                return "RGB:" + element.Color.ToString().Substring(3);
            }
            
            if (!(value is IStructProperty color))
            {
                return null;
            }
            
            var isIndexEnabled = color.GetValueOrDefault("ColorIndexEnabled", false);
            var colorValue = color.GetValueOrDefault("Value", 0);
            var transparency = color.GetValueOrDefault("Transparency", 0);

            return ColorString(isIndexEnabled, colorValue, transparency);
        }

        private static string ColorString(bool isIndexEnabled, int colorValue, int transparency)
        {
            if (isIndexEnabled)
            {
                return "ID:" + colorValue;
            }

            // Pads the value to six hex digits and prepends two more digits for a positive
            // transparency. Value 0xFF8800 with transparency 0x20 gives RGB:20FF8800, and with
            // transparency 0 it gives RGB:FF8800.
            var s = colorValue.ToString("X6");
            if (transparency > 0)
            {
                s = transparency.ToString("X2") + s;
            }
            return "RGB:" + s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
