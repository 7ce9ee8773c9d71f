/*
 * Turns a trend graph mark name into a new Grid holding a small drawn preview of that mark.
 * Convert stores the name and calls SetMarkSelection, which switches on it and adds shapes from
 * the Get helpers: 8x8 ellipses, rectangles and polylines, two crossing lines, or localized text
 * for None. The filled variants build the outline shape and swap its white fill for black. The
 * point, collection and polyline fields are scratch state that each build overwrites. ConvertBack
 * always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using WPFLocalizeExtension.Extensions;
using Bellero.Infrastructure;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class TrendGraphMarkConverter : IValueConverter
    {
        /// <summary>
        /// Scratch vertices for GetSpade and GetTriangle; each call reassigns them before use, so
        /// their values between calls carry no meaning.
        /// </summary>
        private Point _point1, _point2, _point3, _point4;

        /// <summary>
        /// Name from the last Convert call; SetMarkSelection reads it, so it must be set before
        /// that method runs.
        /// </summary>
        private string _selectedTrendGraphMark = string.Empty;
        private PointCollection _pointCollection;
        /// <summary>
        /// Last polyline built; each assignment is read only right after it is made, by the fill
        /// change or as a return value.
        /// </summary>
        private Polyline _polyline;

        public TrendGraphMarkConverter()
        {
        }

        #region convert values

        /// <summary>
        /// A value whose string form is null or empty yields null. Any other value, including a
        /// name no case matches, produces a grid.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value?.ToString()))
            {
                _selectedTrendGraphMark = value.ToString();
                return SetMarkSelection();
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Outline circle: an 8x8 ellipse with a white fill and a black stroke, anchored top-left
        /// in its grid cell.
        /// </summary>
        private Ellipse GetCircle()
        {
            return new Ellipse
            {
                Height = 8,
                Width = 8,
                Fill = Brushes.White,
                Stroke = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
        }

        /// <summary>
        /// Adds to the grid instead of returning a shape, because the cross is two separate lines,
        /// the diagonals (0,0)-(8,8) and (8,0)-(0,8) of an 8x8 box.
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

        /// <summary>
        /// Reuses the outline builder so that size, stroke and margin stay identical to the
        /// unfilled circle; only the fill changes.
        /// </summary>
        private Ellipse GetFilledCircle()
        {
            var circle = GetCircle();
            circle.Fill = Brushes.Black;
            return circle;
        }

        private Polyline GetFilledSpade()
        {
            var spade = GetSpade();
            spade.Fill = Brushes.Black;
            return spade;
        }

        private Rectangle GetFilledSquare()
        {
            var square = GetSquare();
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
        /// None is shown as text rather than a shape; the key is the property inspector
        /// localization assembly constant followed by NONE.
        /// </summary>
        private TextBlock GetNoneText()
        {
            return new TextBlock
            {
                Text = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "NONE", null, null),
                Height = 14,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// Diamond outline through the midpoints of an 8x8 box: top (4,0), right (8,4), bottom
        /// (4,8), left (0,4), then the top again so the Polyline closes.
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
            // A fresh collection per call keeps earlier returned polylines from sharing points
            // with this one.
            _pointCollection = new PointCollection();
            _point1 = new Point(4, 0);
            _point2 = new Point(8, 4);
            _point3 = new Point(4, 8);
            _point4 = new Point(0, 4);
            Point point5 = new Point(4, 0);
            _pointCollection.Add(_point1);
            _pointCollection.Add(_point2);
            _pointCollection.Add(_point3);
            _pointCollection.Add(_point4);
            _pointCollection.Add(point5);
            _polyline.Points = _pointCollection;
            return _polyline;
        }

        /// <summary>
        /// The margin here is horizontal only, whereas the lines and polylines also shift up by one
        /// unit.
        /// </summary>
        private Rectangle GetSquare()
        {
            return new Rectangle
            {
                Height = 8,
                Width = 8,
                Margin = new Thickness(-1, 0, -1, 0),
                Stroke = Brushes.Black,
                Fill = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
        }

        /// <summary>
        /// Triangle outline: apex (4,0), bottom right (8,8), bottom left (0,8), then the apex again
        /// to close the shape.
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
        /// Builds a new Grid on each call and tags it with the mark name, so the element carries
        /// which mark it shows. A name no case matches leaves the grid empty but still tagged.
        /// </summary>
        private object SetMarkSelection()
        {
            var grid = new Grid
            {
                Tag = _selectedTrendGraphMark
            };

            switch (_selectedTrendGraphMark)
            {
                case "None":
                    var noneText = GetNoneText();
                    grid.Children.Add(noneText);
                    break;
                case "FilledCircle":
                    var circle = GetFilledCircle();
                    grid.Children.Add(circle);
                    break;
                case "FilledSpade":
                    _polyline = GetFilledSpade();
                    grid.Children.Add(_polyline);
                    break;
                case "FilledSquare":
                    var square = GetFilledSquare();
                    grid.Children.Add(square);
                    break;
                case "FilledTriangle":
                    var triangle = GetFilledTriangle();
                    grid.Children.Add(triangle);
                    break;
                case "Square":
                    square = GetSquare();
                    grid.Children.Add(square);
                    break;
                case "Circle":
                    circle = GetCircle();
                    grid.Children.Add(circle);
                    break;
                case "Spade":
                    _polyline = GetSpade();
                    grid.Children.Add(_polyline);
                    break;
                case "Triangle":
                    _polyline = GetTriangle();
                    grid.Children.Add(_polyline);
                    break;
                case "Cross":
                    // Cross is the one case that adds two children, because GetCross puts both
                    // lines straight into this grid.
                    GetCross(grid);
                    break;
            }
            return grid;
        }
        #endregion
    }
}
