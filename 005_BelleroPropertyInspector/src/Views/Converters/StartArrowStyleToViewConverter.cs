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
    /// Mirrors the end arrow converter with the marker drawn at the line's left end.
    /// </summary>
    public class StartArrowStyleToViewConverter : IValueConverter
    {
        /// <summary>
        ///     Set ViewModel property for Start Arrow Style Selection.
        ///     The string value is converted to a selected property which sets a UIElement path for the corresponding item.
        /// </summary>
        /// <param name="value">string based value</param>
        /// <returns>selected property item</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as IEnumValueItem;
            if (item != null)
            {
                // The selection is kept in an instance field and shared between calls on the same
                // instance.
                marker = item.DisplayText;
                return SetStartMarkerSelection();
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
            var arrow = new Polyline
            {
                Stroke = Brushes.Black,
                Margin = new Thickness(-1, -1, -1, 0),
                StrokeThickness = 2,
                Fill = Brushes.Transparent
            };

            var pointCollection = new PointCollection();
            // The tip is at X=0, the line's start, and the points open toward +X.
            var pt0 = new Point(5, 0.77);
            var pt1 = new Point(0, 5);
            var pt2 = new Point(5, 9.23);
            pointCollection.Add(pt0);
            pointCollection.Add(pt1);
            pointCollection.Add(pt2);
            arrow.Points = pointCollection;

            return arrow;
        }

        /// <summary>
        ///     Create a Line Arrow with Circle end.
        /// </summary>
        private Ellipse CreateCircle()
        {
            var circle = new Ellipse
            {
                Height = 7,
                Width = 7,
                Fill = Brushes.Black,
                Stroke = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left,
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
            var aLine = new Line
            {
                X1 = 0,
                X2 = 25,
                Y1 = 5,
                Y2 = 5,
                Stroke = Brushes.Black,
                StrokeThickness = 2,
                Margin = new Thickness(-1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            return aLine;
        }

        /// <summary>
        ///     Create a Line Arrow with Square end.
        /// </summary>
        /// <returns>Rectangle to be part of start arrow style item in grid</returns>
        private Rectangle CreateSquare()
        {
            return new Rectangle
            {
                Height = 7,
                Width = 7,
                Margin = new Thickness(-1, 0, -1, 0),
                Stroke = Brushes.Black,
                Fill = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
        }

        /// <summary>
        ///     Create a Line Arrow with filled Triangle end.
        /// </summary>
        private Polyline CreateTriangle()
        {
            var triangle = new Polyline
            {
                Stroke = Brushes.Black,
                Margin = new Thickness(-1, -1, -1, 0),
                StrokeThickness = 2,
                Fill = Brushes.Black
            };

            var pointCollection = new PointCollection();
            var pt0 = new Point(5, 0.77);
            var pt1 = new Point(0, 5);
            var pt2 = new Point(5, 9.23);
            pointCollection.Add(pt0);
            pointCollection.Add(pt1);
            pointCollection.Add(pt2);
            triangle.Points = pointCollection;

            return triangle;
        }

        /// <summary>
        ///     Set path item based upon the designated selection's string value.
        /// </summary>
        private object SetStartMarkerSelection()
        {
            // Tags the grid with the marker name for code that inspects the preview later.
            var arrowStyleGeometry = new Grid {Tag = marker.ToString()};
            var line = CreateLine();
            arrowStyleGeometry.Children.Add(line);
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

        private string marker = "None";

        #endregion
    }
}
