/*
 * Converts a trend graph mark name into a small WPF preview element for the property inspector.
 * Convert keeps the value's string form, and SetMarkSelection builds a new Grid tagged with that
 * name. The Grid holds either the shape drawn by one of the helper builders in an 8 by 8 box or
 * the localized none text. The filled variants reuse the outlined builders and swap the white fill
 * for black. The point, point collection and polyline fields are scratch state that every
 * polyline-building call overwrites, and the conversion works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Bellero.Core.Localization;

namespace Bellero.Modules.ScreenDesign.Views.PropertyInspector
{
    public class TrendGraphMarkConverter : IValueConverter
    {
        /// <summary>
        /// Holds the mark name of the latest non-empty Convert call for SetMarkSelection to read;
        /// it is empty until the first such call.
        /// </summary>
        private string _selectedTrendGraphMark = string.Empty;

        /// <summary>
        /// Scratch vertices that GetSpade and GetTriangle reassign on each call; they are only
        /// copied into a new PointCollection.
        /// </summary>
        private Point _point1;
        private Point _point2;
        private Point _point3;
        private Point _point4;
        private PointCollection _pointCollection;
        private Polyline _polyline;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or one whose string form is empty, yields null instead of a Grid.
            if (!string.IsNullOrEmpty(value?.ToString()))
            {
                _selectedTrendGraphMark = value.ToString();
                return SetMarkSelection();
            }

            return null;
        }

        /// <summary>
        /// One-way only: every call returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Outlined circle: an 8 by 8 ellipse with white fill and black stroke, pinned top-left.
        /// </summary>
        private Ellipse GetCircle()
        {
            var circle = new Ellipse
            {
                Height = 8,
                Width = 8,
                Fill = Brushes.White,
                Stroke = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            return circle;
        }

        /// <summary>
        /// A cross needs two elements, so the lines go straight into the given grid instead of
        /// being returned. They run from (0,0) to (8,8) and from (8,0) to (0,8), and their -1
        /// margins match the polylines.
        /// </summary>
        private void GetCross(Grid grid)
        {
            var line1 = new Line
            {
                Stroke = Brushes.Black,
                Margin = new Thickness(-1, -1, -1, 0),
                StrokeThickness = 1,
                X1 = 0,
                Y1 = 0,
                X2 = 8,
                Y2 = 8
            };

            var line2 = new Line
            {
                Stroke = Brushes.Black,
                Margin = new Thickness(-1, -1, -1, 0),
                StrokeThickness = 1,
                X1 = 8,
                Y1 = 0,
                X2 = 0,
                Y2 = 8
            };
            grid.Children.Add(line1);
            grid.Children.Add(line2);
        }

        private Ellipse GetFilledCircle()
        {
            Ellipse circle = GetCircle();
            circle.Fill = Brushes.Black;
            return circle;
        }

        private Polyline GetFilledSpade()
        {
            Polyline spade = GetSpade();
            spade.Fill = Brushes.Black;
            return spade;
        }

        private Rectangle GetFilledSquare()
        {
            Rectangle square = GetSquare();
            square.Fill = Brushes.Black;
            return square;
        }

        private Polyline GetFilledTriangle()
        {
            _polyline = GetTriangle();
            _polyline.Fill = Brushes.Black;
            return _polyline;
        }

        /// <summary>
        /// Looks up a text by key in the property inspector localization resource through the
        /// default provider.
        /// </summary>
        private static string GetLocalizationText(string name)
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization",
                name);
        }

        private TextBlock GetNoneText()
        {
            TextBlock textBlock = new TextBlock
            {
                Text = GetLocalizationText("NONE"),
                Height = 14,
                VerticalAlignment = VerticalAlignment.Center
            };
            return textBlock;
        }

        /// <summary>
        /// The points (4,0), (8,4), (4,8), (0,4) and (4,0) again trace a closed four-sided outline.
        /// The repeated start point is needed because a Polyline does not join its last point back
        /// to its first.
        /// </summary>
        private Polyline GetSpade()
        {
            _polyline = new Polyline
            {
                Stroke = Brushes.Black,
                Margin = new Thickness(-1, -1, -1, 0),
                StrokeThickness = 1,
                Fill = Brushes.White
            };

            _pointCollection = new PointCollection();
            _point1 = new Point(4, 0);
            _point2 = new Point(8, 4);
            _point3 = new Point(4, 8);
            _point4 = new Point(0, 4);
            Point anotherPoint = new Point(4, 0);

            _pointCollection.Add(_point1);
            _pointCollection.Add(_point2);
            _pointCollection.Add(_point3);
            _pointCollection.Add(_point4);
            _pointCollection.Add(anotherPoint);

            _polyline.Points = _pointCollection;
            return _polyline;
        }

        /// <summary>
        /// Same 8 by 8 size as the circle, but unlike the polylines and the cross it has no -1 top
        /// margin.
        /// </summary>
        private Rectangle GetSquare()
        {
            var square = new Rectangle
            {
                Height = 8,
                Width = 8,
                Margin = new Thickness(-1, 0, -1, 0),
                Stroke = Brushes.Black,
                Fill = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            return square;
        }

        /// <summary>
        /// The apex is (4,0) and the base corners are (8,8) and (0,8); the fourth point repeats the
        /// apex so the Polyline draws the closing edge.
        /// </summary>
        private Polyline GetTriangle()
        {
            _polyline = new Polyline
            {
                Stroke = Brushes.Black,
                Margin = new Thickness(-1, -1, -1, 0),
                StrokeThickness = 1,
                Fill = Brushes.White
            };

            _pointCollection = new PointCollection();
            _point1 = new Point(4, 0);
            _point2 = new Point(8, 8);
            _point3 = new Point(0, 8);
            _point4 = new Point(4, 0);

            _pointCollection.Add(_point1);
            _pointCollection.Add(_point2);
            _pointCollection.Add(_point3);
            _pointCollection.Add(_point4);

            _polyline.Points = _pointCollection;
            return _polyline;
        }

        /// <summary>
        /// Each recognised name adds one child, or two for Cross. Any other name returns the Grid
        /// empty but still tagged; for example "Unknown" gives an empty Grid whose Tag is
        /// "Unknown".
        /// </summary>
        private object SetMarkSelection()
        {
            // The mark name stays on the produced element through Tag.
            Grid grid = new Grid
            {
                Tag = _selectedTrendGraphMark
            };
            switch (_selectedTrendGraphMark)
            {
                case "None":
                    TextBlock textBlock = GetNoneText();
                    grid.Children.Add(textBlock);
                    break;
                case "FilledCircle":
                    Ellipse circle = GetFilledCircle();
                    grid.Children.Add(circle);
                    break;
                case "FilledSpade":
                    // This branch also assigns the filled spade to the shared _polyline field,
                    // which GetSpade has already set to the same object.
                    _polyline = GetFilledSpade();
                    grid.Children.Add(_polyline);
                    break;
                case "FilledSquare":
                    Rectangle square = GetFilledSquare();
                    grid.Children.Add(square);
                    break;
                case "FilledTriangle":
                    Polyline filledTriangle = GetFilledTriangle();
                    grid.Children.Add(filledTriangle);
                    break;
                case "Square":
                    Rectangle rectangle = GetSquare();
                    grid.Children.Add(rectangle);
                    break;
                case "Circle":
                    Ellipse ellipse = GetCircle();
                    grid.Children.Add(ellipse);
                    break;
                case "Spade":
                    Polyline spade = GetSpade();
                    grid.Children.Add(spade);
                    break;
                case "Triangle":
                    Polyline traiangle = GetTriangle();
                    grid.Children.Add(traiangle);
                    break;
                // Cross adds its two lines into grid directly and returns nothing.
                case "Cross":
                    GetCross(grid);
                    break;
            }

            return grid;
        }
    }
}
