/*
 * Turns a connections collection from the scripting model into a ConnectionInfoCollection for the
 * view, with one ConnectionInfo per connection in order. A value of any other type, including
 * null, is passed through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.Converters
{
    public class ConnectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IConnectionsCollection collection)
            {
                var result = new ConnectionInfoCollection();
                result.AddRange(collection.Select(ToViewConnection));
                return result;
            }
            return value;
        }

        public static ConnectionInfo ToViewConnection(ScriptBlockConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // Target becomes the target id, and Point, TargetPoint, Part and TargetPart fill the
            // matching members; a negative Point or TargetPoint makes the ConnectionInfo
            // constructor throw.
            return new ConnectionInfo(connection.Target, connection.Point, connection.TargetPoint, connection.Part, connection.TargetPart);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
