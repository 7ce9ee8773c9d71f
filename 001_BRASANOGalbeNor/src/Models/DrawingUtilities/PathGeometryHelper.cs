/*
 * Reads and rewrites the end points and neighbouring control points of the first and last segments
 * of a WPF PathFigure, and can compute ends moved inward along the path when markStyle is 1 or 2.
 * Each public method picks the first or last segment, looks up a handler by the segment's exact
 * runtime type in a static table, and delegates to it. Only LineSegment and BezierSegment have
 * handlers. A figure with no segments, or a segment of another type, yields a default Point, a
 * tuple of three default Points, or the unchanged figure. The Adjusted methods build a three-point
 * tuple and the Set methods write such a tuple back, both ordered from the path end inward.
 * Handlers call back into the static helpers, such as LastSegmentStartPoint, to find where their
 * segment begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    static class PathGeometryHelper
    {
        /// <summary>
        /// Keyed by exact runtime type, so a subclass or any other PathSegment type such as
        /// ArcSegment or PolyBezierSegment finds no handler. The handlers hold no state, so one
        /// shared instance of each serves every figure.
        /// </summary>
        static IDictionary<Type, IPathSegment> segments = new Dictionary<Type, IPathSegment>
        {
            { typeof(BezierSegment), new BezierPathSegment() },
            { typeof(LineSegment), new LinePathSegment() }
        };

        /// <summary>
        /// Uses the last segment. Returns three points ordered from the new end point inward, the
        /// order SetEndPoints expects. Returns three (0,0) points when the figure has no segments
        /// or the last one has no handler.
        /// </summary>
        public static Tuple<Point, Point, Point> AdjustedEndPoints(PathFigure figure, int markStyle, Pen strokePen)
        {
            var segment = figure.Segments.LastOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.AdjustedEndPoints(figure, segment, markStyle, strokePen);
            }
            return new Tuple<Point, Point, Point>(new Point(), new Point(), new Point());
        }

        /// <summary>
        /// Counterpart of AdjustedEndPoints for the first segment. The tuple is ordered from the
        /// new start point inward, matching SetStartPoints.
        /// </summary>
        public static Tuple<Point, Point, Point> AdjustedStartPoints(PathFigure figure, int markStyle, Pen strokePen)
        {
            var segment = figure.Segments.FirstOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.AdjustedStartPoints(figure, segment, markStyle, strokePen);
            }
            return new Tuple<Point, Point, Point>(new Point(), new Point(), new Point());
        }

        /// <summary>
        /// For a null path this returns new Rect(), a zero-size rectangle at the origin, which is
        /// not the same as Rect.Empty.
        /// </summary>
        public static Rect ControlPointRect(this PathGeometry path)
        {
            if (path == null)
            {
                return new Rect();
            }

            return path.Bounds;
        }

        /// <summary>
        /// The first segment's final point, LineSegment.Point or BezierSegment.Point3.
        /// </summary>
        public static Point FirstSegmentEndPoint(PathFigure figure)
        {
            var segment = figure.Segments.FirstOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.EndPoint(figure, segment);
            }
            return new Point();
        }

        /// <summary>
        /// The point that follows the figure's start: the line's end for a LineSegment, or the
        /// first control point for a BezierSegment.
        /// </summary>
        public static Point FirstSegmentNextToStartPoint(PathFigure figure)
        {
            var segment = figure.Segments.FirstOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.NextToStartPoint(figure, segment);
            }
            return new Point();
        }

        /// <summary>
        /// Both handlers return figure.StartPoint, so this is the figure's start whenever the first
        /// segment is a known type, and (0,0) otherwise.
        /// </summary>
        public static Point FirstSegmentStartPoint(PathFigure figure)
        {
            var segment = figure.Segments.FirstOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.StartPoint(figure, segment);
            }
            return new Point();
        }

        public static Point LastSegmentEndPoint(PathFigure figure)
        {
            var segment = figure.Segments.LastOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.EndPoint(figure, segment);
            }
            return new Point();
        }

        /// <summary>
        /// The point before the figure's end: Point2 for a Bezier, or for a line the start of that
        /// last line, taken from LastSegmentStartPoint.
        /// </summary>
        public static Point LastSegmentNextToEndPoint(PathFigure figure)
        {
            var segment = figure.Segments.LastOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.NextToEndPoint(figure, segment);
            }
            return new Point();
        }

        /// <summary>
        /// A segment stores no start of its own, so the start of the last segment is the end of the
        /// segment before it.
        /// </summary>
        public static Point LastSegmentStartPoint(PathFigure figure)
        {
            // Example: with segments [Line, Bezier], index Count - 2 = 0 picks the line, and its
            // Point is returned. With a single segment the start is the figure's StartPoint, and
            // with none it is (0,0). If the second-to-last segment has no handler, the result is
            // (0,0) even when the last one is known.
            if (figure.Segments.Count > 1)
            {
                var lastSegment = figure.Segments.ElementAtOrDefault(figure.Segments.Count - 2);
                var segmentType = lastSegment?.GetType();
                IPathSegment lastPathSegment = null;
                if (segmentType != null && segments.TryGetValue(segmentType, out lastPathSegment))
                {
                    return lastPathSegment.EndPoint(figure, lastSegment);
                }
                return new Point();
            }

            var segment = figure.Segments.LastOrDefault();
            var type = segment?.GetType();
            IPathSegment pathSegment = null;
            if (type != null && segments.TryGetValue(type, out pathSegment))
            {
                return pathSegment.StartPoint(figure, segment);
            }
            return new Point();
        }

        /// <summary>
        /// Writes a tuple, such as one from AdjustedEndPoints, into the last segment in place and
        /// returns the same figure instance.
        /// </summary>
        public static PathFigure SetEndPoints(PathFigure figure, Tuple<Point, Point, Point> points)
        {
            var segment = figure.Segments.LastOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.SetEndPoints(figure, segment, points);
            }
            return figure;
        }

        /// <summary>
        /// Writes into the first segment. For a line only figure.StartPoint changes; for a Bezier
        /// the start and both control points change.
        /// </summary>
        public static PathFigure SetStartPoints(PathFigure figure, Tuple<Point, Point, Point> points)
        {
            var segment = figure.Segments.FirstOrDefault();
            var segmentType = segment?.GetType();
            IPathSegment pathSegment = null;
            if (segmentType != null && segments.TryGetValue(segmentType, out pathSegment))
            {
                return pathSegment.SetStartPoints(figure, segment, points);
            }
            return figure;
        }

        /// <summary>
        /// Per-type operations used by the dispatchers above. Tuples carry up to three points,
        /// ordered from the path end inward; a line uses only Item1.
        /// </summary>
        private interface IPathSegment
        {
            Tuple<Point, Point, Point> AdjustedEndPoints(PathFigure figure, PathSegment segment, int markStyle, Pen strokePen);
            Tuple<Point, Point, Point> AdjustedStartPoints(PathFigure figure, PathSegment segment, int markStyle, Pen strokePen);
            Point EndPoint(PathFigure figure, PathSegment segment);
            Point NextToEndPoint(PathFigure figure, PathSegment segment);
            Point NextToStartPoint(PathFigure figure, PathSegment segment);
            IList<Point> Points(PathSegment segment);
            PathFigure SetEndPoints(PathFigure figure, PathSegment segment, Tuple<Point, Point, Point> points);
            PathFigure SetStartPoints(PathFigure figure, PathSegment segment, Tuple<Point, Point, Point> points);
            Point StartPoint(PathFigure figure, PathSegment segment);
        }

        /// <summary>
        /// Handler for LineSegment. A line stores one point, its end, so every tuple it builds
        /// repeats the same point three times.
        /// </summary>
        private class LinePathSegment : IPathSegment
        {
            /// <summary>
            /// The segment runs from LastSegmentStartPoint to lineSegment.Point. OffsetPoint
            /// receives the line's end first and its start second; AdjustedStartPoints below passes
            /// them the other way round.
            /// </summary>
            public Tuple<Point, Point, Point> AdjustedEndPoints(PathFigure figure, PathSegment segment, int markStyle, Pen strokePen)
            {
                var startPoint = LastSegmentStartPoint(figure);
                // Only mark styles 1 and 2 compute an offset. For any other style the tuple holds
                // the segment's start point three times.
                if (markStyle != 1 && markStyle != 2)
                {
                    return new Tuple<Point, Point, Point>(startPoint, startPoint, startPoint);
                }
                var lineSegment = segment as LineSegment;
                if (lineSegment != null)
                {
                    var point = GeometryHelper.OffsetPoint(lineSegment.Point, startPoint, markStyle, strokePen.Thickness);
                    return new Tuple<Point, Point, Point>(point, point, point);
                }
                // Reached only when the cast fails, which the type-keyed dispatch does not allow
                // for calls routed through the table.
                return new Tuple<Point, Point, Point>(startPoint, startPoint, startPoint);
            }

            /// <summary>
            /// Uses the first segment, whose start is the figure's StartPoint. The start is passed
            /// first to OffsetPoint and the line's end second.
            /// </summary>
            public Tuple<Point, Point, Point> AdjustedStartPoints(PathFigure figure, PathSegment segment, int markStyle, Pen strokePen)
            {
                var startPoint = FirstSegmentStartPoint(figure);
                if (markStyle != 1 && markStyle != 2)
                {
                    return new Tuple<Point, Point, Point>(startPoint, startPoint, startPoint);
                }
                var lineSegment = segment as LineSegment;
                if (lineSegment != null)
                {
                    var point = GeometryHelper.OffsetPoint(startPoint, lineSegment.Point, markStyle, strokePen.Thickness);
                    return new Tuple<Point, Point, Point>(point, point, point);
                }
                return new Tuple<Point, Point, Point>(startPoint, startPoint, startPoint);
            }

            public Point EndPoint(PathFigure figure, PathSegment segment)
            {
                var lineSegment = segment as LineSegment;
                if (lineSegment == null)
                {
                    return new Point();
                }
                return lineSegment.Point;
            }

            /// <summary>
            /// For a line, the point next to its end is its own start.
            /// </summary>
            public Point NextToEndPoint(PathFigure figure, PathSegment segment)
            {
                return LastSegmentStartPoint(figure);
            }

            public Point NextToStartPoint(PathFigure figure, PathSegment segment)
            {
                var lineSegment = segment as LineSegment;
                if (lineSegment == null)
                {
                    return new Point();
                }
                return lineSegment.Point;
            }

            /// <summary>
            /// Returns the stored points in order, which is a single point for a line, or null when
            /// the segment is not a LineSegment.
            /// </summary>
            public IList<Point> Points(PathSegment segment)
            {
                var lineSegment = segment as LineSegment;
                if (lineSegment == null)
                {
                    return null;
                }
                return new List<Point> { lineSegment.Point };
            }

            /// <summary>
            /// Only Item1 is written; the other two items are ignored.
            /// </summary>
            public PathFigure SetEndPoints(PathFigure figure, PathSegment segment, Tuple<Point, Point, Point> points)
            {
                var lineSegment = segment as LineSegment;
                if (lineSegment != null)
                {
                    lineSegment.Point = points.Item1;
                }
                return figure;
            }

            /// <summary>
            /// The start of the first line is the figure's StartPoint, so the segment itself stays
            /// unchanged.
            /// </summary>
            public PathFigure SetStartPoints(PathFigure figure, PathSegment segment, Tuple<Point, Point, Point> points)
            {
                figure.StartPoint = points.Item1;
                return figure;
            }

            public Point StartPoint(PathFigure figure, PathSegment segment)
            {
                return figure.StartPoint;
            }
        }

        /// <summary>
        /// Handler for cubic BezierSegment. Adjusting an end splits the curve at the parameter
        /// returned by Stroker.findIntersection, and the sub-range from getSubRange supplies the
        /// new points.
        /// </summary>
        private class BezierPathSegment : IPathSegment
        {
            /// <summary>
            /// The curve runs from LastSegmentStartPoint through Point1 and Point2 to Point3. The
            /// search runs backward from Point3 and uses the pen's EndLineCap.
            /// </summary>
            public Tuple<Point, Point, Point> AdjustedEndPoints(PathFigure figure, PathSegment segment, int markStyle, Pen strokePen)
            {
                var startPoint = LastSegmentStartPoint(figure);
                if (markStyle != 1 && markStyle != 2)
                {
                    return new Tuple<Point, Point, Point>(startPoint, startPoint, startPoint);
                }
                var bezierSegment = segment as BezierSegment;
                var radius = Radius(strokePen.Thickness, markStyle, strokePen.EndLineCap);
                return FindIntersection(startPoint, bezierSegment, radius, true);
            }

            /// <summary>
            /// Searches forward from the figure's start and uses StartLineCap.
            /// </summary>
            public Tuple<Point, Point, Point> AdjustedStartPoints(PathFigure figure, PathSegment segment, int markStyle, Pen strokePen)
            {
                var startPoint = FirstSegmentStartPoint(figure);
                if (markStyle != 1 && markStyle != 2)
                {
                    return new Tuple<Point, Point, Point>(startPoint, startPoint, startPoint);
                }
                var bezierSegment = segment as BezierSegment;
                var radius = Radius(strokePen.Thickness, markStyle, strokePen.StartLineCap);
                return FindIntersection(startPoint, bezierSegment, radius);
            }

            public Point EndPoint(PathFigure figure, PathSegment segment)
            {
                var bezierSegment = segment as BezierSegment;
                if (bezierSegment == null)
                {
                    return new Point();
                }
                return bezierSegment.Point3;
            }

            /// <summary>
            /// The control point next to Point3.
            /// </summary>
            public Point NextToEndPoint(PathFigure figure, PathSegment segment)
            {
                var bezierSegment = segment as BezierSegment;
                if (bezierSegment == null)
                {
                    return new Point();
                }
                return bezierSegment.Point2;
            }

            public Point NextToStartPoint(PathFigure figure, PathSegment segment)
            {
                var bezierSegment = segment as BezierSegment;
                if (bezierSegment == null)
                {
                    return new Point();
                }
                return bezierSegment.Point1;
            }

            public IList<Point> Points(PathSegment segment)
            {
                var bezierSegment = segment as BezierSegment;
                if (bezierSegment == null)
                {
                    return null;
                }
                return new List<Point> { bezierSegment.Point1, bezierSegment.Point2, bezierSegment.Point3 };
            }

            /// <summary>
            /// Undoes the inward order of FindIntersection(backward): Item1 is the new end
            /// (Point3), Item2 the control point beside it, and Item3 the first control point.
            /// </summary>
            public PathFigure SetEndPoints(PathFigure figure, PathSegment segment, Tuple<Point, Point, Point> points)
            {
                var bezierSegment = segment as BezierSegment;
                if (bezierSegment != null)
                {
                    bezierSegment.Point1 = points.Item3;
                    bezierSegment.Point2 = points.Item2;
                    bezierSegment.Point3 = points.Item1;
                }
                return figure;
            }

            /// <summary>
            /// Item1 becomes the figure's start, and Item2 and Item3 become the two control points.
            /// Point3 is kept.
            /// </summary>
            public PathFigure SetStartPoints(PathFigure figure, PathSegment segment, Tuple<Point, Point, Point> points)
            {
                var bezierSegment = segment as BezierSegment;
                if (bezierSegment != null)
                {
                    figure.StartPoint = points.Item1;
                    bezierSegment.Point1 = points.Item2;
                    bezierSegment.Point2 = points.Item3;
                }
                return figure;
            }

            public Point StartPoint(PathFigure figure, PathSegment segment)
            {
                return figure.StartPoint;
            }

            /// <summary>
            /// points holds the curve as eight coordinates: start, Point1, Point2, Point3. The
            /// indices start and next select the x and y of the end searched around: 0 and 1 for
            /// the curve's start, or 6 and 7 for Point3 when backward. The returned t is the split
            /// parameter. Backward keeps the range [0, t] and forward keeps [t, 1], so the part
            /// between t and the searched end is dropped.
            /// </summary>
            static Tuple<Point, Point, Point> FindIntersection(Point startPoint, BezierSegment bezier, double radius, bool backward = false)
            {
                var points = new double[] { startPoint.X, startPoint.Y,
                    bezier.Point1.X, bezier.Point1.Y, bezier.Point2.X, bezier.Point2.Y, bezier.Point3.X, bezier.Point3.Y };
                var start = 0;
                var next = 1;
                if (backward)
                {
                    start = points.Length - 2;
                    next = points.Length - 1;
                }
                var t = Stroker.findIntersection(points, points[start], points[next], radius);
                var fullBezier = Bezier.fromPoints(new Point(points[0], points[1]), new Point(points[2], points[3]), new Point(points[4], points[5]), new Point(points[6], points[7]));
                Bezier subBezier = backward ? fullBezier.getSubRange(0, t) : fullBezier.getSubRange(t, 1);
                // Backward returns the sub-curve's points from its end inward (x4,y4, then x3,y3,
                // then x2,y2); forward returns x1 to x3 from its start. The sub-curve's other end
                // point is not returned.
                if (backward)
                {
                    return new Tuple<Point, Point, Point>(new Point(subBezier.x4, subBezier.y4), new Point(subBezier.x3, subBezier.y3), new Point(subBezier.x2, subBezier.y2));
                }
                return new Tuple<Point, Point, Point>(new Point(subBezier.x1, subBezier.y1), new Point(subBezier.x2, subBezier.y2), new Point(subBezier.x3, subBezier.y3));
            }

            /// <summary>
            /// The radius is thickness × 2 + 1, except for mark style 1 with a flat cap, which uses
            /// the thickness alone. Example: thickness 3 gives 7, or 3 for style 1 with
            /// PenLineCap.Flat.
            /// </summary>
            static double Radius(double thickness, int markStyle, PenLineCap cap)
            {
                var radius = thickness * 2 + 1;
                if (markStyle == 1 && cap == PenLineCap.Flat)
                {
                    radius = thickness;
                }
                return radius;
            }
        }
    }
}
