/*
 * Picks an alignment icon for an enum item and returns it as a pack URI string to a PNG in the
 * assembly's Resources/Alignment folder. The item's localization key selects the image. For
 * "Center" and "Middle", the converter parameter must also say "Horizontal" or "Vertical". The key
 * is kept in a public field between calls, so a value that is not an enum item reuses the previous
 * key. ConvertBack returns null, so there is no reverse conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class ObjectAlignmentToImageConverter : IValueConverter
    {
        /// <summary>
        ///     Gets the image name based on ObjectAlignment or ObjectAlignment Vertical/Horizonal conversion type.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValueItem = value as IEnumValueItem;
            var imageURLPreFix = "pack://application:,,,/Bellero.PropertyInspector;component/Resources/Alignment/";

            // When value is not an IEnumValueItem, marker keeps its last value. On a new instance
            // that value is empty, and the switch falls through to null.
            if (enumValueItem != null) { marker = enumValueItem.LocalizationKey; }

            switch (marker)
            {
                case "Left":
                    return imageURLPreFix + "Left_ObjectAlignment.png";

                case "Center":
                    // "Center" and "Middle" share the same two icons. A null parameter, or any
                    // text other than the two exact case-sensitive names, breaks out and returns
                    // null.
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("Horizontal"))
                            return imageURLPreFix + "Center_Horizontal_ObjectAlignment.png";
                        if (parameter.ToString().Equals("Vertical"))
                            return imageURLPreFix + "Center_Vertical_ObjectAlignment.png";
                    }
                    break;
                case "Middle":
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("Horizontal"))
                            return imageURLPreFix + "Center_Horizontal_ObjectAlignment.png";
                        if (parameter.ToString().Equals("Vertical"))
                            return imageURLPreFix + "Center_Vertical_ObjectAlignment.png";
                    }
                    break;
                case "Right":
                    return imageURLPreFix + "Right_ObjectAlignment.png";

                case "Stretch":
                    return imageURLPreFix + "Stretch_ObjectAlignment.png";

                case "Top":
                    return imageURLPreFix + "Top_ObjectAlignment.png";

                case "Bottom":
                    return imageURLPreFix + "Bottom_ObjectAlignment.png";
            }

            // Unknown keys also end here and return null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #region Public Fields

        public string marker = string.Empty;

        #endregion
    }
}
