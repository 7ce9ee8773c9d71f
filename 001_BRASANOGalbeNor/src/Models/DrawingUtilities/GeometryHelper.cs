namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Builds the WPF geometries that Graphic2D and PathPrimitive draw. Angles are in degrees,
    /// counterclockwise from three o'clock (the convention of Stroker's arc curves). Arrow styles 1
    /// (arrow) and 2 (double arrow) put a head at that end of an open line; the line itself is
    /// pulled back from the tip so its cap stays inside the head.
    /// </summary>
    internal static class GeometryHelper
    {
        #region figure building

        public static void MoveTo(PathFigure figure, double pointX, double pointY)
        {
            figure.StartPoint = new Point(pointX, pointY);
        }

        public static void LineTo(PathFigure figure, Point point)
        {
            figure.Segments.Add(new LineSegment(point, true));
        }

        public static void CubicTo(PathFigure figure, Point control1, Point control2, Point end)
        {
            figure.Segments.Add(new BezierSegment(control1, control2, end, true));
        }

        /// <summary>
        /// Starts the figure at the point of the ellipse in (x, y, w, h) at the given angle.
        /// </summary>
        public static void ArcMoveTo(PathFigure figure, double pointX, double pointY, double width, double height, double angle)
        {
            figure.StartPoint = Stroker.qt_find_ellipse_coords(new Rect(pointX, pointY, width, height), angle, 0).Item1;
        }

        /// <summary>
        /// Joins the figure to the start of the arc (a move when the figure is still empty), then
        /// adds the arc as cubic curves.
        /// </summary>
        public static void ArcTo(PathFigure figure, double pointX, double pointY, double width, double height, double startAngle, double sweepLength)
        {
            var curves = Stroker.qt_curves_for_arc(new Rect(pointX, pointY, Math.Max(0, width), Math.Max(0, height)), startAngle, sweepLength);
            if (figure.Segments.Count == 0)
            {
                figure.StartPoint = curves.Item1;
            }
            else
            {
                LineTo(figure, curves.Item1);
            }

            AddCurves(figure, curves);
        }

        #endregion

        #region shapes

        /// <summary>
        /// Sweep from start to end angle, in 0..360: end 0 after start 90 sweeps 270.
        /// </summary>
        public static int SweepAngle(int startAngle, int endAngle)
        {
            var sweep = endAngle - startAngle;
            while (sweep < 0) sweep += 360;
            while (sweep > 360) sweep -= 360;
            return sweep;
        }

        public static PathGeometry CreateArcGeometry(int pointX, int pointY, int width, int height, int startAngle, int endAngle)
        {
            var figure = ArcFigure(new Rect(pointX, pointY, width, height), startAngle, SweepAngle(startAngle, endAngle));
            figure.IsFilled = false;
            return new PathGeometry(new[] { figure });
        }

        public static PathGeometry CreateArcGeometry(int pointX, int pointY, int width, int height, int startAngle, int endAngle, Pen strokePen, int startArrow, int endArrow)
        {
            return Arrowed(CreateArcGeometry(pointX, pointY, width, height, startAngle, endAngle), startArrow, endArrow, strokePen);
        }

        public static PathGeometry CreateLineGeometry(int pointX1, int pointY1, int pointX2, int pointY2)
        {
            var figure = new PathFigure { StartPoint = new Point(pointX1, pointY1), IsFilled = false };
            LineTo(figure, new Point(pointX2, pointY2));
            return new PathGeometry(new[] { figure });
        }

        public static PathGeometry CreateLineGeometry(int pointX1, int pointY1, int pointX2, int pointY2, Pen strokePen, int startArrow, int endArrow)
        {
            return Arrowed(CreateLineGeometry(pointX1, pointY1, pointX2, pointY2), startArrow, endArrow, strokePen);
        }

        public static PathGeometry CreatePathGeometry(PathGeometry path, int startArrow, int endArrow, Pen strokePen)
        {
            return Arrowed(path, startArrow, endArrow, strokePen);
        }

        /// <summary>
        /// A pie: from the centre to the arc start, along the arc, and back; a full sweep is the
        /// whole ellipse.
        /// </summary>
        public static Geometry CreatePieGeometry(int pointX, int pointY, int width, int height, int startAngle, int endAngle, bool isPattern)
        {
            var rect = new Rect(pointX, pointY, width, height);
            var sweep = SweepAngle(startAngle, endAngle);
            if (sweep >= 360)
            {
                return new EllipseGeometry(rect);
            }

            var figure = new PathFigure { StartPoint = rect.Center(), IsClosed = true };
            var curves = Stroker.qt_curves_for_arc(rect, startAngle, sweep);
            LineTo(figure, curves.Item1);
            AddCurves(figure, curves);
            return new PathGeometry(new[] { figure });
        }

        /// <summary>
        /// A ring sector: the outer arc from start to end and the inner arc back. The inner ellipse
        /// is the outer one scaled by insideRadius percent (clamped to 0..100).
        /// </summary>
        public static Geometry CreateArchGeometry(int pointX, int pointY, int width, int height, int insideRadius, int startAngle, int endAngle, double thickness, bool isPattern)
        {
            var outer = new Rect(pointX, pointY, width, height);
            var inner = InnerRect(outer, insideRadius);
            var sweep = SweepAngle(startAngle, endAngle);
            if (sweep >= 360)
            {
                return new CombinedGeometry(GeometryCombineMode.Exclude, new EllipseGeometry(outer), new EllipseGeometry(inner));
            }

            var figure = new PathFigure { IsClosed = true };
            var outerCurves = Stroker.qt_curves_for_arc(outer, startAngle, sweep);
            figure.StartPoint = outerCurves.Item1;
            AddCurves(figure, outerCurves);
            var innerCurves = Stroker.qt_curves_for_arc(inner, startAngle + sweep, -sweep);
            LineTo(figure, innerCurves.Item1);
            AddCurves(figure, innerCurves);
            return new PathGeometry(new[] { figure });
        }

        /// <summary>
        /// The ellipse in (x, y, w, h) with the inner ellipse (insideRadius percent) cut out.
        /// </summary>
        public static Geometry CreateDoughnutGeometry(int pointX, int pointY, int width, int height, int insideRadius, double thickness)
        {
            var outer = new Rect(pointX, pointY, width, height);
            return new CombinedGeometry(GeometryCombineMode.Exclude, new EllipseGeometry(outer), new EllipseGeometry(InnerRect(outer, insideRadius)));
        }

        /// <summary>
        /// A rectangle whose corners (top-left, top-right, bottom-right, bottom-left) are rounded
        /// (type 1) or cut (type 2) by their radius; each radius is limited to half the shorter side.
        /// </summary>
        public static Geometry CreateRectangleGeometry(int pointX, int pointY, int width, int height, int cornerLeft, int cornerTop, int cornerRight, int cornerBottom, int cornerType)
        {
            var rect = new Rect(pointX, pointY, width, height);
            var max = Math.Min(rect.Width, rect.Height) / 2;
            double tl = Math.Min(cornerLeft, max), tr = Math.Min(cornerTop, max), br = Math.Min(cornerRight, max), bl = Math.Min(cornerBottom, max);
            if (tl <= 0 && tr <= 0 && br <= 0 && bl <= 0)
            {
                return new RectangleGeometry(rect);
            }

            var figure = new PathFigure { StartPoint = new Point(rect.Left + tl, rect.Top), IsClosed = true };
            LineTo(figure, new Point(rect.Right - tr, rect.Top));
            Corner(figure, new Point(rect.Right, rect.Top + tr), tr, cornerType);
            LineTo(figure, new Point(rect.Right, rect.Bottom - br));
            Corner(figure, new Point(rect.Right - br, rect.Bottom), br, cornerType);
            LineTo(figure, new Point(rect.Left + bl, rect.Bottom));
            Corner(figure, new Point(rect.Left, rect.Bottom - bl), bl, cornerType);
            LineTo(figure, new Point(rect.Left, rect.Top + tl));
            Corner(figure, new Point(rect.Left + tl, rect.Top), tl, cornerType);
            return new PathGeometry(new[] { figure });
        }

        #endregion

        #region arrows

        /// <summary>
        /// A copy of the path with its transform applied to its points (lines and curves), or null
        /// when there is no path.
        /// </summary>
        public static PathGeometry TransformedGeometry(PathGeometry path)
        {
            if (path == null)
            {
                return null;
            }

            if (path.Transform == null || path.Transform.Value.IsIdentity)
            {
                return path.Clone();
            }

            return Rebuild(path);
        }

        /// <summary>
        /// A copy of the geometry whose first figure starts, and last figure ends, short of an
        /// arrow tip by the arrow's clearance; ends without an arrow stay.
        /// </summary>
        public static PathGeometry AdjustedGeometry(PathGeometry geometry, int startArrow, int endArrow, Pen pen)
        {
            var copy = geometry.Clone();
            var first = copy.Figures.FirstOrDefault();
            var last = copy.Figures.LastOrDefault();
            if (first != null && IsArrow(startArrow))
            {
                PathGeometryHelper.SetStartPoints(first, PathGeometryHelper.AdjustedStartPoints(first, startArrow, pen));
            }

            if (last != null && IsArrow(endArrow))
            {
                PathGeometryHelper.SetEndPoints(last, PathGeometryHelper.AdjustedEndPoints(last, endArrow, pen));
            }

            return copy;
        }

        /// <summary>
        /// Moves point toward from by the clearance an arrow of that style needs (twice the
        /// thickness plus one), but not past from.
        /// </summary>
        public static Point OffsetPoint(Point point, Point from, int markStyle, double thickness)
        {
            var vector = from - point;
            var length = vector.Length;
            if (length <= 0)
            {
                return point;
            }

            var offset = Math.Min(thickness * 2 + 1, length);
            return point + vector * (offset / length);
        }

        #endregion

        #region private helpers

        private static void AddCurves(PathFigure figure, Tuple<Point, Point[], int> curves)
        {
            for (var i = 0; i + 2 < curves.Item3; i += 3)
            {
                CubicTo(figure, curves.Item2[i], curves.Item2[i + 1], curves.Item2[i + 2]);
            }
        }

        private static PathFigure ArcFigure(Rect rect, double startAngle, double sweep)
        {
            var curves = Stroker.qt_curves_for_arc(rect, startAngle, sweep);
            var figure = new PathFigure { StartPoint = curves.Item1 };
            AddCurves(figure, curves);
            return figure;
        }

        private static Rect InnerRect(Rect outer, int insideRadius)
        {
            var ratio = Math.Max(0, Math.Min(100, insideRadius)) / 100.0;
            var center = outer.Center();
            var rx = outer.Width / 2 * ratio;
            var ry = outer.Height / 2 * ratio;
            return new Rect(center.X - rx, center.Y - ry, rx * 2, ry * 2);
        }

        private static void Corner(PathFigure figure, Point end, double radius, int cornerType)
        {
            if (radius <= 0)
            {
                return;
            }

            if (cornerType == 1)
            {
                figure.Segments.Add(new ArcSegment(end, new Size(radius, radius), 0, false, SweepDirection.Clockwise, true));
            }
            else
            {
                LineTo(figure, end);
            }
        }

        private static bool IsArrow(int style) => style == 1 || style == 2;

        /// <summary>
        /// The pen outline of the shortened line, joined with a triangular head at each arrowed end
        /// (length three times the thickness plus three, its tip on the original end point).
        /// </summary>
        private static PathGeometry Arrowed(PathGeometry geometry, int startArrow, int endArrow, Pen pen)
        {
            if (pen == null)
            {
                return geometry;
            }

            Geometry result = AdjustedGeometry(geometry, startArrow, endArrow, pen).GetWidenedPathGeometry(pen);
            var first = geometry.Figures.FirstOrDefault();
            var last = geometry.Figures.LastOrDefault();
            if (first != null && IsArrow(startArrow))
            {
                result = Geometry.Combine(result, Head(first.StartPoint, PathGeometryHelper.FirstSegmentNextToStartPoint(first), pen.Thickness), GeometryCombineMode.Union, null);
            }

            if (last != null && IsArrow(endArrow))
            {
                result = Geometry.Combine(result, Head(PathGeometryHelper.LastSegmentEndPoint(last), PathGeometryHelper.LastSegmentNextToEndPoint(last), pen.Thickness), GeometryCombineMode.Union, null);
            }

            return result as PathGeometry ?? PathGeometry.CreateFromGeometry(result);
        }

        private static Geometry Head(Point tip, Point from, double thickness)
        {
            var direction = tip - from;
            if (direction.Length <= 0)
            {
                return Geometry.Empty;
            }

            direction.Normalize();
            var length = thickness * 3 + 3;
            var halfWidth = thickness * 1.5 + 2;
            var baseCenter = tip - direction * length;
            var normal = new Vector(-direction.Y, direction.X) * halfWidth;
            var figure = new PathFigure { StartPoint = tip, IsClosed = true, IsFilled = true };
            LineTo(figure, baseCenter + normal);
            LineTo(figure, baseCenter - normal);
            return new PathGeometry(new[] { figure });
        }

        private static PathGeometry Rebuild(PathGeometry path)
        {
            var transform = path.Transform;
            var copy = new PathGeometry { FillRule = path.FillRule };
            foreach (var figure in path.Figures)
            {
                var newFigure = new PathFigure { StartPoint = transform.Transform(figure.StartPoint), IsClosed = figure.IsClosed, IsFilled = figure.IsFilled };
                foreach (var segment in figure.Segments)
                {
                    switch (segment)
                    {
                        case LineSegment line:
                            LineTo(newFigure, transform.Transform(line.Point));
                            break;
                        case BezierSegment bezier:
                            CubicTo(newFigure, transform.Transform(bezier.Point1), transform.Transform(bezier.Point2), transform.Transform(bezier.Point3));
                            break;
                        case PolyLineSegment polyLine:
                            foreach (var p in polyLine.Points) LineTo(newFigure, transform.Transform(p));
                            break;
                    }
                }

                copy.Figures.Add(newFigure);
            }

            return copy;
        }

        #endregion
    }
}
