/*
 * Picks the stroke brush for a drawn connection from its port type, for one-way WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.SystemArchitectureTools;

namespace Bellero.Modules.SystemArchitecture.Converter
{
    public class ConnectionColorConverter : IValueConverter
    {
        #region IValueConverter Functions

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Black is returned whenever the bound value is not a ConnectionModel, including null.
            Brush result = Brushes.Black;

            // The 'as' cast yields null for other types instead of throwing, which leaves the
            // black default in place.
            ConnectionModel connection = value as ConnectionModel;
            if (connection != null)
            {
                switch (connection.ConnectionType)
                {
                    // Ethernet and Opc both map to DarkRed, so those two kinds of line look the
                    // same.
                    case ConnectionPortType.Ethernet:
                        result = Brushes.DarkRed;
                        break;
                    case ConnectionPortType.COM1:
                        result = Brushes.Red;
                        break;
                    case ConnectionPortType.COM2:
                        result = Brushes.Yellow;
                        break;
                    case ConnectionPortType.USB:
                        result = Brushes.DarkBlue;
                        break;
                    case ConnectionPortType.Opc:
                        result = Brushes.DarkRed;
                        break;
                    // Any other port type, such as AdditionalPort, falls through to DarkOrange.
                    default:
                        result = Brushes.DarkOrange;
                        break;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                CultureInfo culture)
        {
            // Brushes cannot be mapped back to connections, so a TwoWay binding throws here.
            throw new NotSupportedException();
        }

        #endregion
    }
}
