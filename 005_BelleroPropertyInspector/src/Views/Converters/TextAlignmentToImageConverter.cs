/*
 * Maps an alignment option to the pack URI string of an alignment icon for a WPF binding. Convert
 * reads the option's localization key and returns a fixed URI per key; Center alone needs the
 * converter parameter to pick between the horizontal and vertical icon. Values that are not
 * IEnumValueItem, and keys no case matches, yield null, and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class TextAlignmentToImageConverter : IValueConverter
    {
        /// <summary>
        /// Holds the key of the last item converted and is overwritten on each such call, so a
        /// shared instance keeps only the latest value.
        /// </summary>
        public string marker = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumValueItem item)
            {
                marker = item.LocalizationKey;
                switch (marker)
                {
                    case "Left":
                        return "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/Left_TextAlignment.png";
                    case "Center":
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("Horizontal"))
                            {
                                return "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/Center_Hor_TextAlignment.png";
                            }

                            if (parameter.ToString().Equals("Vertical"))
                            {
                                return "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/Center_V_TextAlignment.png";
                            }
                        }

                        // Center with a null parameter, or one other than Horizontal or Vertical,
                        // falls out of the switch and ends up returning null.
                        break;
                    case "Right":
                        return "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/Right_TextAlignment.png";
                    case "Top":
                        return "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/Top_TextAlignment.png";
                    case "Bottom":
                        return "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/Bottom_TextAlignment.png";
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
