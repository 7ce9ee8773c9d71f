/*
 * Turns a nesting level into a size of 20 per level, so level 3 gives 60.0. A null or non-int
 * value counts as level 0. ConvertBack throws, so the converter only works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Bellero.PropertyInspector.Converters
{
    [ValueConversion(typeof(int), typeof(double))]
    public class LevelToSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var level = (value as int?) ?? 0;

            return level * 20d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
