/*
 * WPF binding converter that turns a bool into one of four settable brushes, with the converter
 * parameter choosing the fill pair or the stroke pair. The constructor seeds default brushes,
 * which XAML can replace through the public properties before any conversion runs. Conversion
 * works one way only, since ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Infrastructure.Converters
{
    [ValueConversion(typeof(bool), typeof(SolidColorBrush))]
    public class BooleanToColorConverter : IValueConverter
    {
        public SolidColorBrush FillFalseValue { get; set; }
        public SolidColorBrush FillTrueValue { get; set; }
        public SolidColorBrush StrokeFalseValue { get; set; }
        public SolidColorBrush StrokeTrueValue { get; set; }

        public BooleanToColorConverter()
        {
            FillTrueValue = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            FillFalseValue = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            StrokeFalseValue = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            StrokeTrueValue = new SolidColorBrush(System.Windows.Media.Colors.Yellow);

        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a bool, null included, yields null.
            if (!(value is bool))
                return null;

            // The parameter's string form must be exactly "Fill" or "Stroke", matched
            // case-sensitively, and a null or any other parameter yields null; for example true
            // with "Stroke" returns StrokeTrueValue.
            switch (parameter?.ToString())
            {
                case "Fill":
                    return ((bool)value) == false ? FillFalseValue : FillTrueValue;
                case "Stroke":
                    return (bool)value == false ? StrokeFalseValue : StrokeTrueValue;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
