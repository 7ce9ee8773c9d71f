using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    /// <summary>
    /// Builds a 25x25 black preview shape for a corner style enum item, chosen by its display text.
    /// </summary>
    public class CornerStyleToImageConverter : IValueConverter
    {
        /// <summary>
        ///     Sets the Corner Style selection when the UIElement is loaded initially.
        ///     The display text of the selected item determines which geometry is set as the Path for the UIElement.
        /// </summary>
        /// <param name="value">Corner Style selected</param>
        /// <returns>Geometry path selected</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as IEnumValueItem;
            // Null tells the binding there is no preview when the value is not an enum item.
            if (item == null)
                return null;
            var cornerValuesId = item.DisplayText;

            var rectangle = new Path
            {
                Width = 25,
                Height = 25,
                Fill = Brushes.Black
            };

            // An unknown display text falls through with Data unset, so an empty Path is returned,
            // not null.
            switch (cornerValuesId)
            {
                case "None":
                    rectangle.Data = Geometry.Parse("M0,0L20,0L20,20L0,20Z");
                    break;
                // Corners are bevelled by 5 units on each side of the 20x20 square.
                case "Cut":
                    rectangle.Data = Geometry.Parse(
                        "M0, 0L0,5 5,0 10,0 15,0 20,5 20,10 20,15 15,20 10,20 5,20 0,15 0,10z");
                    break;
                // Corner arcs of radius 5 around a rectangle inset by 0.5, so the stroke edge
                // stays inside the shape.
                case "Round":
                    rectangle.Data =
                        Geometry.Parse(
                            "M0.5,5.5C0.5,2.73857625084603,2.73857625084603,0.5,5.5,0.5L14.5,0.5C17.261423749154,0.5,19.5,2.73857625084603,19.5,5.5L19.5,19.5C19.5,22.261423749154,17.261423749154,24.5,14.5,24.5L5.5,24.5C2.73857625084603,24.5,0.5,22.261423749154,0.5,19.5z");
                    break;
            }
            return rectangle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
