/*
 * Turns colour strings into frozen solid brushes and caches them in a static dictionary keyed by
 * the exact string, so repeated strings share one brush.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Scripting.Converters
{
    public class StringToBrushConverter : IValueConverter
    {
        private static readonly Dictionary<string, Brush> Brushes = new Dictionary<string, Brush>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is string s) ? null : ConvertToBrush(s);
        }

        public static Brush ConvertToBrush(string value)
        {
            if (Brushes.TryGetValue(value, out var brush))
            {
                return brush;
            }

            // Strings that ColorConverter cannot parse raise its exception and are never cached;
            // keys are case-sensitive, so different spellings of one colour get separate entries.
            var color = ColorConverter.ConvertFromString(value);
            if (color is Color c)
            {
                brush = new SolidColorBrush(c);
                // Freezing makes the shared brush immutable and usable from any thread.
                brush.Freeze();
                Brushes[value] = brush;
                return brush;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
