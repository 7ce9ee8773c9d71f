/*
 * Turns property-collection descriptions of fills and strokes into WPF brushes and dash styles for
 * screen designs. CreateBrush dispatches on a numeric brush type to builders for a solid colour,
 * linear or radial gradients, a tiled two-colour pattern, or the first colour of a blink setting,
 * and returns null for other types or missing data. Both gradient builders use the nested Gradient
 * reader, which takes stops, start and end points in percent, a bounding rectangle and a mapping
 * flag from the collection. Pattern fills combine a tile size from GetFillPatternSize with
 * geometry from the static HatchStyles table, which is built once on first use and shared by every
 * call. GetPattern and GetBackPattern read a Pattern number and map it to a dash array and offset.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// The only state is the colour set manager, and only the colour-id path of the solid brush
    /// reads it.
    /// </summary>
    internal class BrushFactory : IBrushFactory
    {
        /// <summary>
        /// Reads gradient settings from a property collection once, in the constructor, and exposes
        /// them as read-only values. Each gradient builder creates one per call and then maps its
        /// percent points either into the bounding rectangle or into the brush's own box.
        /// </summary>
        private class Gradient
        {
            /// <summary>
            /// Throws on a null collection. The gradient builders check for null first, so they
            /// never reach this exception.
            /// </summary>
            public Gradient(IPropertyCollectionValue value)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Points are read only for Type 3 or 4. Any other Type leaves both points at the
                // origin, which later gives a zero-length axis or a zero radius.
                var startEndPoint = StartEndPoint(value);
                this.StartPoint = startEndPoint.Item1;
                this.EndPoint = startEndPoint.Item2;

                this.Stops = new GradientStopCollection();
                // A missing or non-list ColorStops entry leaves the stops empty instead of
                // failing. Each element is cast to IPropertyCollectionValue by the foreach, so a
                // list holding other item types throws InvalidCastException.
                var colorStops = value["ColorStops"] as IListProperty;
                if (colorStops != null)
                {
                    foreach (IPropertyCollectionValue colorStop in colorStops)
                    {
                        this.Stops.Add(CreateGradientStop(colorStop));
                    }
                }

                this.BoundingRect = Bounds(value);
                // An IsLogicalMode that is absent or not a bool defaults to true, which selects
                // absolute mapping in both gradient builders.
                this.IsLogical = (value["IsLogicalMode"] as bool?) ?? true;
            }

            public Rect BoundingRect
            {
                get;
                private set;
            }
            
            public Point EndPoint
            {
                get;
                private set;
            }

            public bool IsLogical
            {
                get;
                private set;
            }

            public Point StartPoint
            {
                get;
                private set;
            }

            public GradientStopCollection Stops
            {
                get;
                private set;
            }

            /// <summary>
            /// Left, Top, Width and Height each fall back to 0 when absent or not a boxed int. A
            /// missing size therefore gives an empty rectangle, and logical gradients collapse onto
            /// its top-left corner.
            /// </summary>
            private static Rect Bounds(IPropertyCollectionValue value)
            {
                var x = value["Left"] as int? ?? 0;
                var y = value["Top"] as int? ?? 0;
                var width = value["Width"] as int? ?? 0;
                var height = value["Height"] as int? ?? 0;

                return new Rect(x, y, width, height);
            }

            private static Tuple<Point, Point> StartEndPoint(IPropertyCollectionValue value)
            {
                // This is an unboxing cast, not as: a Type stored as anything other than a boxed
                // int or null throws InvalidCastException here.
                var type = (int?)value["Type"] ?? 0;
                Point startPoint;
                Point endPoint;

                switch (type)
                {
                    case 3:
                    case 4:
                        {
                            // A point needs both coordinates; if either is null the point becomes
                            // the origin. The values are unboxed as int and later divided by 100,
                            // so they are whole-number percentages.
                            if (value["StartPointX"] != null && value["StartPointY"] != null)
                            {
                                startPoint = new Point((int)value["StartPointX"], (int)value["StartPointY"]);
                            }
                            else
                            {
                                startPoint = new Point(0, 0);
                            }

                            if (value["EndPointX"] != null && value["EndPointY"] != null)
                            {
                                endPoint = new Point((int)value["EndPointX"], (int)value["EndPointY"]);
                            }
                            else
                            {
                                endPoint = new Point(0, 0);
                            }
                            break;
                        }
                    default:
                        {
                            startPoint = new Point(0, 0);
                            endPoint = new Point(0, 0);
                            break;
                        }
                }

                return new Tuple<Point, Point>(startPoint, endPoint);
            }
        }

        /// <summary>
        /// Set by the constructor and writable within the assembly. It is read only when
        /// CreateSolidBrush resolves a colour id, so a null here fails only on that path.
        /// </summary>
        internal IColorSetManager ColorSetManager
        {
            get;
            set;
        }

        internal BrushFactory(IColorSetManager colorSetManager)
        {
            ColorSetManager = colorSetManager;
        }

        /// <summary>
        /// Uses the same pattern numbers as DashStyle, but the first dash and gap change. Pattern 0
        /// uses 1 on and 4 off instead of 4 on and 1 off, and patterns 2 and 3 start with a 1-long
        /// dash. The offset is also one larger. Dash lengths are multiples of the pen thickness.
        /// Pattern 5 gives a solid line, and 4 or any unlisted number gives null.
        /// </summary>
        public DashStyle BackDashStyle(int pattern)
        {
            DoubleCollection dashes = null;
            switch (pattern)
            {
                case 0:     // ―― ――
                    dashes = new DoubleCollection() { 1, 4 };
                    break;
                case 1:     // ・・・・・・
                    dashes = new DoubleCollection() { 1, 1 };
                    break;
                case 2:     // ― ― ― ―
                    dashes = new DoubleCollection() { 1, 4, 1, 1 };
                    break;
                case 3:     // ―・― ・―・
                    dashes = new DoubleCollection() { 1, 4, 1, 1, 1, 1 };
                    break;
                case 5:     // ――――――――
                    return DashStyles.Solid;
                default:
                    return null;
            }

            return new DashStyle()
            {
                Dashes = dashes,
                Offset = BackDashStyleOffset(pattern)
            };
        }

        /// <summary>
        /// Dispatches on the brush type number and passes the value collection through unchanged.
        /// The pattern case supplies the tile-size function and the shared hatch table. Type 6 and
        /// unlisted types return null, as do the builders when required keys are missing.
        /// </summary>
        public Brush CreateBrush(int brushType, IPropertyCollectionValue value, bool useColorId)
        {
            switch (brushType)
            {
                case 1:     // 単色
                    return CreateSolidBrush(value, useColorId);
                case 4:     // 線形グラデーション
                    return CreateLinearGradientBrush(value);
                case 3:     // 放射グラデーション
                    return CreateRadialGradientBrush(value);
                case 2:     // パターン
                    return CreatePatternBrush(value, GetFillPatternSize, PatternGeometoryHelper.HatchStyles);
                case 5:     // 点滅
                    return CreateBlinkBrush(value);
                case 6:     // 透過
                    break;
            }
            return null;
        }

        /// <summary>
        /// 実線間の比率を取得
        /// </summary>
        /// <param name="pattern">ストローク(パターン)</param>
        public DashStyle DashStyle(int pattern)
        {
            // Pattern 5 returns the shared solid style, and any number other than 0 to 3 or 5
            // returns null, so callers must handle a null dash style. For pattern 2, { 4, 1, 1, 1
            // } draws a 4-thickness dash, a 1 gap, a 1 dot and a 1 gap, then repeats.
            DoubleCollection dashes = null;
            switch (pattern)
            {
                case 0:     // ―― ――
                    dashes = new DoubleCollection() { 4, 1 };
                    break;
                case 1:     // ・・・・・・
                    dashes = new DoubleCollection() { 1, 1 };
                    break;
                case 2:     // ― ― ― ―
                    dashes = new DoubleCollection() { 4, 1, 1, 1 };
                    break;
                case 3:     // ―・― ・―・
                    dashes = new DoubleCollection() { 4, 1, 1, 1, 1, 1 };
                    break;
                case 5:     // ――――――――
                    return DashStyles.Solid;
                default:
                    return null;
            }

            return new DashStyle()
            {
                Dashes = dashes,
                Offset = DashStyleOffset(pattern),
            };
        }

        /// <summary>
        /// A null collection or a missing Pattern gives a solid line rather than null.
        /// </summary>
        public DashStyle GetBackPattern(int brushType, IPropertyCollectionValue value)
        {
            if (value == null || value["Pattern"] == null)
            {
                return DashStyles.Solid;
            }

            var pattern = -1;
            // When the text does not parse, TryParse writes 0 into pattern, so such text maps to
            // pattern 0, not to the -1 it starts with. GetPattern behaves the same way.
            int.TryParse(value["Pattern"].ToString(), out pattern);

            return BackDashStyle(pattern);
        }

        public DashStyle GetPattern(int brushType, IPropertyCollectionValue value)
        {
            if (value == null || value["Pattern"] == null)
            {
                return DashStyles.Solid;
            }

            var pattern = -1;
            int.TryParse(value["Pattern"].ToString(), out pattern);

            return DashStyle(pattern);
        }

        /// <summary>
        /// Builds one stop. Offset is read through ToString, so a missing Offset entry throws
        /// NullReferenceException, while unparsable text gives 0.
        /// </summary>
        private static GradientStop CreateGradientStop(IPropertyCollectionValue value)
        {
            var offset = 0.0;
            double.TryParse(value["Offset"].ToString(), out offset);

            var color = value["Color"] as IGradientBrush;
            // The colour comes from the gradient brush's ForeBrush only when that is a
            // SolidColorBrush. A missing colour, or a ForeBrush of another brush type, falls back
            // to white.
            var colorBrush = (color != null) ? (color.ForeBrush as SolidColorBrush) : Brushes.White;

            // Offset is stored in hundredths of a percent. For example, 5000 becomes 5000 / 100 /
            // 100 = 0.5, the middle of the gradient axis, and 10000 becomes 1.0.
            return new GradientStop(colorBrush != null ? colorBrush.Color : Colors.White, offset / 100.0 / 100.0);
        }

        /// <summary>
        /// Shifts the back dash one unit further than the matching front dash: 1 for pattern 1 and
        /// 3 for the others.
        /// </summary>
        private int BackDashStyleOffset(int pattern)
        {
            return DashStyleOffset(pattern) + 1;
        }
        
        /// <summary>
        /// Returns the Color1 brush as is; nothing here alternates between colours. A missing or
        /// non-IBrush Color1 gives null.
        /// </summary>
        private Brush CreateBlinkBrush(IPropertyCollectionValue value)
        {
            return (value != null && (value["Color1"] is IBrush)) ? ((IBrush)value["Color1"]).ForeBrush : null;
        }

        private Brush CreateLinearGradientBrush(IPropertyCollectionValue value)
        {
            if (value == null)
            {
                return null;
            }

            var brush = new Gradient(value);

            var gradientBrush = new LinearGradientBrush(brush.Stops);

            // Logical mode maps the percent points into the design's bounding rectangle in
            // absolute units. Otherwise they become fractions of whatever box the brush fills.
            if (brush.IsLogical)
            {
                gradientBrush.MappingMode = BrushMappingMode.Absolute;
                
                // Example: Left 10, Width 200 and StartPoint.X 25 give 10 + 200 * 25 / 100 = 60.
                var startPointX = brush.BoundingRect.Left + brush.BoundingRect.Width * brush.StartPoint.X / 100.0;
                var startPointY = brush.BoundingRect.Top + brush.BoundingRect.Height * brush.StartPoint.Y / 100.0;
                var endPointX = brush.BoundingRect.Left + brush.BoundingRect.Width * brush.EndPoint.X / 100.0;
                var endPointY = brush.BoundingRect.Top + brush.BoundingRect.Height * brush.EndPoint.Y / 100.0;

                gradientBrush.StartPoint = new Point(startPointX, startPointY);
                gradientBrush.EndPoint = new Point(endPointX, endPointY);
            }
            else
            {
                // Here a StartPoint.X of 25 becomes 0.25, a quarter of the way across the filled
                // element's bounding box.
                gradientBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                gradientBrush.StartPoint = new Point(brush.StartPoint.X / 100.0, brush.StartPoint.Y / 100.0);
                gradientBrush.EndPoint = new Point(brush.EndPoint.X / 100.0, brush.EndPoint.Y / 100.0);
            }

            return gradientBrush;
        }

        /// <summary>
        /// Returns null unless ForeColor and BackColor are both IBrush values and Pattern is
        /// present. The pattern geometry is drawn with ForeColor's brush. The rest of the tile,
        /// found by cutting that geometry out of a full tile rectangle, is drawn with BackColor's
        /// brush. The result is one tile repeated in absolute units.
        /// </summary>
        private Brush CreatePatternBrush(IPropertyCollectionValue value, Func<int, PatternSize> getPatternSize, IDictionary<int, GeometryGroup> patternStyles)
        {
            if (value == null)
            {
                return null;
            }

            var foreColor = value["ForeColor"] as IBrush;
            var backColor = value["BackColor"] as IBrush;
            if (foreColor == null || backColor == null)
            {
                return null;
            }

            var foreBrush = foreColor.ForeBrush;
            var backBrush = backColor.ForeBrush;

            if (value["Pattern"] == null)
            {
                return null;
            }

            var pattern = 0;
            // Unparsable text gives 0 through TryParse. The table lookup throws
            // KeyNotFoundException for numbers outside 0 to 9, and pattern 8 gets a 0 by 0 tile
            // from the size switch.
            int.TryParse(value["Pattern"].ToString(), out pattern);
            
            var size = getPatternSize(pattern);
            var patternGeometry = patternStyles[pattern];

            // パターンブラシの作成
            var drawingBrush = new DrawingBrush();
            var width = size.Width;
            var height = size.Height;

            // The tile rectangle starts at the origin, the same space the hatch geometries are
            // written in.
            var baseGeometry = new RectangleGeometry(new Rect(0.0, 0.0, width, height));

            var geometry = new PathGeometry();
            geometry.AddGeometry(baseGeometry);
            
            // Each child is excluded in turn, so after the loop the geometry covers exactly the
            // tile minus the hatch shapes. With no children, as for pattern 8, it stays the full
            // tile.
            foreach (var child in patternGeometry.Children)
            {
                geometry = Geometry.Combine(geometry, child, GeometryCombineMode.Exclude, null);
            }

            // Despite the variable names, the cut-out background is painted with backBrush and the
            // hatch geometry with foreBrush. The background is added first, so the hatch draws on
            // top.
            var foreDrawing = new GeometryDrawing(backBrush, null, geometry);
            var backDrawing = new GeometryDrawing(foreBrush, null, patternGeometry);
            var drawingGroup = new DrawingGroup();

            // Aliased edges stop the one-unit squares from being blended at their borders by
            // antialiasing.
            drawingGroup.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

            if (foreDrawing != null)
            {
                drawingGroup.Children.Add(foreDrawing);
            }

            if (backDrawing != null)
            {
                drawingGroup.Children.Add(backDrawing);
            }

            if (drawingGroup.Children.Count == 0)
            {
                drawingGroup.Children.Add(new GeometryDrawing(backBrush, null, baseGeometry));
            }

            drawingBrush.Drawing = drawingGroup;
            // No stretch plus an absolute viewport of the tile size repeats the drawing every
            // width by height units, for example every 8 by 8 for patterns 4, 5 and 7.
            drawingBrush.Stretch = Stretch.None;
            drawingBrush.ViewportUnits = BrushMappingMode.Absolute;
            drawingBrush.Viewport = new Rect(0.0, 0.0, width, height);
            drawingBrush.TileMode = TileMode.Tile;

            return drawingBrush;
        }

        /// <summary>
        /// Centre and gradient origin are both placed at the start point, and the radius is the
        /// distance from the start point to the end point.
        /// </summary>
        private Brush CreateRadialGradientBrush(IPropertyCollectionValue value)
        {
            if (value == null)
            {
                return null;
            }

            var brush = new Gradient(value);

            var gradientBrush = new RadialGradientBrush(brush.Stops);

            var startPointX = brush.StartPoint.X / 100.0;
            var startPointY = brush.StartPoint.Y / 100.0;
            var endPointX = brush.EndPoint.X / 100.0;
            var endPointY = brush.EndPoint.Y / 100.0;

            // Logical mode scales the fractions by the rectangle's size before offsetting the
            // centre by Left and Top. The end point is scaled but not offset; the offset would
            // cancel in the start-to-end difference anyway, so the radius is unaffected.
            if (brush.IsLogical)
            {
                gradientBrush.MappingMode = BrushMappingMode.Absolute;

                startPointX *= brush.BoundingRect.Width;
                startPointY *= brush.BoundingRect.Height;
                endPointX *= brush.BoundingRect.Width;
                endPointY *= brush.BoundingRect.Height;

                var center = new Point(brush.BoundingRect.Left + startPointX, brush.BoundingRect.Top + startPointY);
                gradientBrush.Center = center;
                gradientBrush.GradientOrigin = center;
            }
            else
            {
                gradientBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                gradientBrush.Center = new Point(startPointX, startPointY);
                gradientBrush.GradientOrigin = new Point(startPointX, startPointY);
            }

            // Example: Width 200, Height 100, start (50, 50) and end (100, 50) give scaled points
            // (100, 50) and (200, 50) and a radius of 100 units. In relative mode the same points
            // give 0.5, which WPF reads as half the box's width for RadiusX and half its height
            // for RadiusY.
            var radius = Math.Sqrt(Math.Pow(endPointX - startPointX, 2) + Math.Pow(endPointY - startPointY, 2));
            gradientBrush.RadiusX = gradientBrush.RadiusY = radius;

            return gradientBrush;
        }

        /// <summary>
        /// A present Type key means the colour is an IBrush stored under Color. Otherwise Value
        /// holds a number, either a colour id in the selected colour set or a packed colour.
        /// </summary>
        private Brush CreateSolidBrush(IPropertyCollectionValue value, bool useColorId)
        {
            if (value == null)
            {
                return null;
            }

            if (value["Type"] != null)
            {
                var brush = value["Color"] as IBrush;
                if (brush == null)
                {
                    return null;
                }

                return brush.ForeBrush;
            }
            else
            {
                var color = 0;

                if (value["Value"] == null)
                {
                    return null;
                }

                if (useColorId)
                {
                    // When Value does not parse, TryParse overwrites the initial 1 with 0, so the
                    // lookup then asks for id 0.
                    var id = 1;
                    int.TryParse(value["Value"].ToString(), out id);
                    // Uses whichever colour set is currently selected, so the same id can give a
                    // different colour after the selection changes.
                    color = ColorSetManager.GetColorSet(ColorSetManager.SelectedColorSetId).GetColorValue(id);
                }
                else
                {
                    int.TryParse(value["Value"].ToString(), out color);
                }

                // On a little-endian machine byte 0 is the lowest. For example, 0x00FF8000 gives
                // bytes 00, 80, FF, 00 and so red 0xFF, green 0x80, blue 0x00. The top byte is
                // ignored, and alpha comes from Transparency.
                var rgb = BitConverter.GetBytes(color);

                return new SolidColorBrush(Color.FromArgb(GetAlpha(value),
                    rgb[2], rgb[1], rgb[0]));
            }
        }

        /// <summary>
        /// Pattern 1 starts at the beginning of its dash array; every other pattern starts two
        /// thickness units into it.
        /// </summary>
        private int DashStyleOffset(int pattern)
        {
            return (pattern == 1) ? 0 : 2;
        }

        /// <summary>
        /// Transparency is a percentage. Missing gives opaque 255, 0 gives 255, 100 gives 0, and 50
        /// gives 127.5, which the byte cast truncates to 127.
        /// </summary>
        private byte GetAlpha(IPropertyCollectionValue values)
        {
            if (values == null || values["Transparency"] == null)
            {
                return 255;
            }
            var alpha = 0;
            int.TryParse(values["Transparency"].ToString(), out alpha);

            return (byte)((100.0 - alpha) / 100.0 * 255);
        }

        /// <summary>
        /// Each size is the tile that the HatchStyles geometry with the same number is laid out in.
        /// For example, pattern 2's bars at x 0 and 2 sit in a 4 by 4 tile, leaving columns 1 and 3
        /// to the background. Unlisted numbers, including 8, give 0 by 0.
        /// </summary>
        private PatternSize GetFillPatternSize(int pattern)
        {
            PatternSize size;

            switch (pattern)
            {
                case 0:
                case 2:
                case 3:
                    {
                        size.Width = 4;
                        size.Height = 4;
                        break;
                    }
                case 1:
                    {
                        size.Width = 2;
                        size.Height = 2;
                        break;
                    }
                case 6:
                    {
                        size.Width = 4;
                        size.Height = 4;
                        break;
                    }
                case 4:
                case 5:
                case 7:
                    {
                        size.Width = 8;
                        size.Height = 8;
                        break;
                    }
                case 9:
                    {
                        size.Width = 1;
                        size.Height = 1;
                        break;
                    }
                default:
                    {
                        size.Width = 0;
                        size.Height = 0;
                        break;
                    }
            }

            return size;
        }

        /// <summary>
        /// A plain mutable value. GetFillPatternSize assigns both fields on every branch, which C#
        /// requires before the local can be returned.
        /// </summary>
        private struct PatternSize
        {
            public int Height;
            public int Width;
        }

        /// <summary>
        /// Holds the hatch geometries keyed by pattern number. The static constructor builds them
        /// once on first use, and every pattern brush the factory makes then shares them. All
        /// coordinates are in tile units with the origin at the top-left.
        /// </summary>
        private static class PatternGeometoryHelper
        {
            public static IDictionary<int, GeometryGroup> HatchStyles;

            static PatternGeometoryHelper()
            {
                CreateHatchStyles();
            }

            /// <summary>
            /// Each GeometryGroup lists the squares or bars painted in the foreground colour inside
            /// one tile. The keys are the same numbers GetFillPatternSize switches on.
            /// </summary>
            private static void CreateHatchStyles()
            {
                HatchStyles = new Dictionary<int, GeometryGroup>();

                // Rows of a 4 by 4 tile: row 0 from x 1 to 4, rows 1 and 3 full, row 2 with a gap
                // at x 2. The background therefore shows only at (0, 0) and (2, 2).
                var crossDiagonalBrush = new GeometryGroup();
                crossDiagonalBrush.Children.Add(GetRectangleGeometry(1, 0, 3, 1));
                crossDiagonalBrush.Children.Add(GetRectangleGeometry(0, 1, 4, 1));
                crossDiagonalBrush.Children.Add(GetRectangleGeometry(0, 2, 2, 1));
                crossDiagonalBrush.Children.Add(GetRectangleGeometry(3, 2, 1, 1));
                crossDiagonalBrush.Children.Add(GetRectangleGeometry(0, 3, 4, 1));

                HatchStyles.Add(0, crossDiagonalBrush);

                // Two diagonal 1 by 1 squares in a 2 by 2 tile, which tile into a checkerboard of
                // single units.
                var horizontalBrush = new GeometryGroup();
                horizontalBrush.Children.Add(GetRectangleGeometry(0, 0, 1, 1));
                horizontalBrush.Children.Add(GetRectangleGeometry(1, 1, 1, 1));

                HatchStyles.Add(1, horizontalBrush);

                var verticalBrush = new GeometryGroup();
                verticalBrush.Children.Add(GetRectangleGeometry(0, 0, 1, 4));
                verticalBrush.Children.Add(GetRectangleGeometry(2, 0, 1, 4));

                HatchStyles.Add(2, verticalBrush);

                var horizontalCross = new GeometryGroup();
                horizontalCross.Children.Add(GetRectangleGeometry(0, 1, 4, 1));
                horizontalCross.Children.Add(GetRectangleGeometry(0, 3, 4, 1));
                
                HatchStyles.Add(3, horizontalCross);

                // Two squares per row, four apart, with each row shifted one to the right. The
                // squares form two diagonals across the 8 by 8 tile, repeating every four rows.
                var diagonalCross = new GeometryGroup();
                diagonalCross.Children.Add(GetRectangleGeometry(0, 0, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(4, 0, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(1, 1, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(5, 1, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(2, 2, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(6, 2, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(3, 3, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(7, 3, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(0, 4, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(4, 4, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(1, 5, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(5, 5, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(2, 6, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(6, 6, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(3, 7, 1, 1));
                diagonalCross.Children.Add(GetRectangleGeometry(7, 7, 1, 1));

                HatchStyles.Add(4, diagonalCross);

                // Same layout as pattern 4, except that the first square of each row runs x 1, 0,
                // 3, 2 instead of 0, 1, 2, 3, repeating every four rows.
                var toppingDiagonalBrush = new GeometryGroup();
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(1, 0, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(5, 0, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(0, 1, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(4, 1, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(3, 2, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(7, 2, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(2, 3, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(6, 3, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(1, 4, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(5, 4, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(0, 5, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(4, 5, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(3, 6, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(7, 6, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(2, 7, 1, 1));
                toppingDiagonalBrush.Children.Add(GetRectangleGeometry(6, 7, 1, 1));

                HatchStyles.Add(5, toppingDiagonalBrush);

                // Two 2 by 2 squares on the diagonal of a 4 by 4 tile, a checkerboard once tiled.
                // Pattern 7 doubles every measure for an 8 by 8 tile.
                var checkerBroad = new GeometryGroup();
                checkerBroad.Children.Add(GetRectangleGeometry(0, 0, 2, 2));
                checkerBroad.Children.Add(GetRectangleGeometry(2, 2, 2, 2));

                HatchStyles.Add(6, checkerBroad);

                var checkerBroad2 = new GeometryGroup();
                checkerBroad2.Children.Add(GetRectangleGeometry(0, 0, 4, 4));
                checkerBroad2.Children.Add(GetRectangleGeometry(4, 4, 4, 4));

                HatchStyles.Add(7, checkerBroad2);

                // No children: the pattern brush then paints only the background rectangle, whose
                // size for pattern 8 is 0 by 0 from GetFillPatternSize.
                var empty = new GeometryGroup();
                HatchStyles.Add(8, empty);

                // One 1 by 1 square fills the whole 1 by 1 tile of pattern 9, so the excluded
                // background is empty and the fill is solid foreground.
                var around = new GeometryGroup();
                around.Children.Add(GetRectangleGeometry(0, 0, 1, 1));

                HatchStyles.Add(9, around);
            }

            private static RectangleGeometry GetRectangleGeometry(double x, double y, double width, double height)
            {
                return new RectangleGeometry(new Rect(x, y, width, height));
            }
        }
    }
}
