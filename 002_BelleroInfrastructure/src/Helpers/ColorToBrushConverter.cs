/*
 * Turns a packed integer into an opaque SolidColorBrush; null throws and ConvertBack is
 * unsupported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Infrastructure.Helpers
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentException("value");

            var bytes = BitConverter.GetBytes((int)value); // gets ABGR
            // On little-endian hardware 0x00FF8000 gives bytes 00,80,FF,00, so red is 255, green
            // 128 and blue 0; the top byte is dropped and alpha is always 255.
            return new SolidColorBrush(Color.FromArgb(byte.MaxValue, bytes[2], bytes[1], bytes[0]));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
