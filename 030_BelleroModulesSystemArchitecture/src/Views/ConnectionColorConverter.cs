// Bellero.Modules.SystemArchitecture.Views.ConnectionColorConverter.cs

using System;
using Bellero.Modules.SystemArchitecture.ViewModels;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.SystemArchitecture.Views
{
    public class ConnectionColorConverter : IValueConverter
    {
        /// <summary>
        /// Maps a ConnectionModel's port type to a line brush, and any other value, including null,
        /// gets black. Ethernet and None share dark red, and port types not listed fall back to
        /// dark orange.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var brush = (Brush)Brushes.Black;
            if ((value as ConnectionModel) is not { } model) return brush;

            brush = model.ConnectionType switch
            {
                ConnectionPortType.Ethernet     => Brushes.DarkRed,
                ConnectionPortType.COM1         => Brushes.Red,
                ConnectionPortType.COM2         => Brushes.Yellow,
                ConnectionPortType.USB          => Brushes.DarkBlue,
                ConnectionPortType.None         => Brushes.DarkRed,
                _                               => Brushes.DarkOrange
            };

            return brush;
        }

        /// <summary>
        /// Always throws, so this converter only suits one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
