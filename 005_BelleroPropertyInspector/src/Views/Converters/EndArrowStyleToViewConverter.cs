using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    /// <summary>
    /// Builds a line preview with the chosen end marker drawn at its right end, keyed by the item's
    /// display text.
    /// </summary>
    public class EndArrowStyleToViewConverter : IValueConverter
    {
        /// <summary>
        ///     Set ViewModel property for End Arrow Style Selection.
        ///     The string value is converted to a selected property which sets a UIElement path for the corresponding item.
        /// </summary>
        /// <param name="value">string based value</param>
        /// <returns>selected property item</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as IEnumValueItem;
            if (item != null)
            {
                // The selection is kept in an instance field, so one converter instance shared by
                // several bindings carries the last value between calls.
                marker = item.DisplayText;
                return EndStartMarkerSelection();
            }
            return null;
        }

        /// <summary>
        ///     Convert corresponding selected item into whether default or custom
        /// </summary>
        /// <param name="value">Selected shape</param>
        /// <returns>selected property item</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the display text as the selection, not the enum item itself; anything else
            // gives null.
            var item = value as IEnumValueItem;
            if (item != null)
            {
                marker = item.DisplayText;
                return marker;
            }
            return null;
        }

        /// <summary>
        ///     Create a Line Arrow.
        /// </summary>
        /// <returns>UIELement with arrowhead path</returns>
        private Polyline CreateArrow()
        {
            // An open arrowhead: three points with a transparent fill, so only the two strokes
            // show.
            var arrow = new Polyline
            {
                Margin = new Thickness(-1, -1, -1, 0),
                Stroke = Brushes.Black,
                StrokeThickness = 2,
                Fill = Brushes.Transparent
            };

            var pointCollection = new PointCollection();
            // Points 18..23 on X put the tip at 23 near the right end of the 25-wide line; Y 0.77
            // and 9.23 lie symmetric about the line at Y=5.
            var pt0 = new Point(18, 0.77);
            var pt1 = new Point(23, 5);
            var pt2 = new Point(18, 9.23);
            pointCollection.Add(pt0);
            pointCollection.Add(pt1);
            pointCollection.Add(pt2);
            arrow.Points = pointCollection;
            // Right alignment keeps the head at the line's end when the grid is wider than the
            // shape.
            arrow.HorizontalAlignment = HorizontalAlignment.Right;

            return arrow;
        }

        /// <summary>
        ///     Create a Line Arrow with Circle end.
        /// </summary>
        private Ellipse CreateCircle()
        {
            // A 7x7 dot aligned top-right so it sits on the line's end.
            var circle = new Ellipse
            {
                Height = 7,
                Width = 7,
                Fill = Brushes.Black,
                Stroke = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };

            return circle;
        }

        /// <summary>
        ///     Create a horizontal Line.
        /// </summary>
        /// <returns>New Line to be spliced with other shapes</returns>
        private Line CreateLine()
        {
            // The line runs at Y=5, the same centre as the arrowhead points, so marker and line
            // meet.
            var aLine = new Line
            {
                X1 = 0,
                X2 = 25,
                Y1 = 5,
                Y2 = 5,
                Stroke = Brushes.Black,
                StrokeThickness = 2,
                Margin = new Thickness(-1),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
            return aLine;
        }

        /// <summary>
        ///     Create a Line Arrow with Square end.
        /// </summary>
        /// <returns>Rectangle to be part of end arrow style item in grid</returns>
        private Rectangle CreateSquare()
        {
            // Same size and placement as the circle, but square.
            return new Rectangle
            {
                Height = 7,
                Width = 7,
                Margin = new Thickness(-1, 0, -1, 0),
                Stroke = Brushes.Black,
                Fill = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
        }

        /// <summary>
        ///     Create a Line Arrow with filled Triangle end.
        /// </summary>
        private Polyline CreateTriangle()
        {
            // Same points as the arrow, but a black fill closes it into a solid triangle.
            var triangle = new Polyline
            {
                Margin = new Thickness(-1, -1, -1, 0),
                Stroke = Brushes.Black,
                StrokeThickness = 2,
                Fill = Brushes.Black
            };

            var pointCollection = new PointCollection();
            var pt0 = new Point(18, 0.77);
            var pt1 = new Point(23, 5);
            var pt2 = new Point(18, 9.23);
            pointCollection.Add(pt0);
            pointCollection.Add(pt1);
            pointCollection.Add(pt2);
            triangle.Points = pointCollection;
            triangle.HorizontalAlignment = HorizontalAlignment.Right;

            return triangle;
        }

        /// <summary>
        ///     Set path item based upon the designated selection's string value.
        /// </summary>
        private object EndStartMarkerSelection()
        {
            // The line is added first so the marker added after it draws on top.
            var arrowStyleGeometry = new Grid();
            var line = CreateLine();
            arrowStyleGeometry.Children.Add(line);
            // An unknown marker gets the same result as "None": only the line.
            switch (marker)
            {
                case "Arrow":
                    var arrow = CreateArrow();
                    arrowStyleGeometry.Children.Add(arrow);
                    break;
                case "Triangle":
                    var triangle = CreateTriangle();
                    arrowStyleGeometry.Children.Add(triangle);
                    break;
                case "Circle":
                    var circle = CreateCircle();
                    arrowStyleGeometry.Children.Add(circle);
                    break;
                case "Rectangle":
                    var rectangle = CreateSquare();
                    arrowStyleGeometry.Children.Add(rectangle);
                    break;
                case "None":
                    break;
            }
            return arrowStyleGeometry;
        }

        #region Private Fields

        /// <summary>
        /// Starts as "None" so a preview built before any selection shows only the line.
        /// </summary>
        private string marker = "None";

        #endregion
    }
}
