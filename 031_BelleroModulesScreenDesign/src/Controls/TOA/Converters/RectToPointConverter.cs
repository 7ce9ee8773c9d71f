/*
 * A one-way binding converter that turns a single coordinate into a Point. The converter parameter
 * decides whether the value becomes X or Y and what the other coordinate is fixed at.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Converters
{
    public class RectToPointConverter : IValueConverter
    {
        private const double X_POS = 20;
        private const double Y_POS = 20;

        /// <see cref="System.Windows.Data.IValueConverter.Convert" />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            // The bound value must be a double. For example, 35 gives (35, 20) with parameter "1",
            // (40, 35) with "2", and (20, 35) for anything else or no parameter.
            var position = (double)value;
            var posStr = parameter as string;
            if (posStr != null)
            {
                switch (posStr)
                {
                    case "1":
                        return new Point(position, Y_POS);
                    case "2":
                        return new Point(X_POS * 2, position);
                    case "3":
                        return new Point(X_POS, position);
                    default:
                        return new Point(X_POS, position);
                }
            }
            else
            {
                return new Point(X_POS, position);
            }
        }

        /// <see cref="System.Windows.Data.IValueConverter.ConvertBack(object, Type, object, CultureInfo)" />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only.
            throw new NotSupportedException();
        }
    }
}
