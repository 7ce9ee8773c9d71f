/*
 * Holds a vector path parsed lazily from a command string and a flat integer array, and lets
 * callers append moves, lines, curves and arcs or rescale the path to a target size. Each command
 * character consumes coordinates from the array in order, and WPF figures are built the first time
 * the parsed geometry is read. Two geometries coexist. The parsed one receives every edit. The
 * shown one, returned by Path, is either that same object or a scaled copy made by AdjustSizeTo.
 * Every edit method points the shown geometry back at the parsed one, so earlier scaling is
 * dropped until AdjustSizeTo runs again.
 */
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models.DrawingUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.GalbeNor.Models
{
    public class PathPrimitive : IPath
    {
        /// <summary>
        /// Command letters. Only M, L, C, z and Z are acted on; any other character is skipped
        /// without consuming coordinates.
        /// </summary>
        private string commands;
        /// <summary>
        /// Flat coordinate list, read pairwise as x then y by the parser and by GetElementAt.
        /// </summary>
        private int[] data;
        /// <summary>
        /// Builds the parsed geometry on first use. The factory also assigns the shown-geometry
        /// field, so after that first read both fields refer to the same object.
        /// </summary>
        private Lazy<PathGeometry> lazyOriginalPath;
        /// <summary>
        /// Shown geometry; null until the parsed geometry is built or AdjustSizeTo runs.
        /// </summary>
        private PathGeometry path;
        /// <summary>
        /// Reference size that AdjustSizeTo divides by to get its scale; it starts at 100 by 100.
        /// </summary>
        private Size viewBox;

        private PathGeometry originalPath => lazyOriginalPath.Value;

        public PathPrimitive()
            : this(new int[0], "")
        { }

        /// <summary>
        /// cmdData and cmdString are only read when the geometry is first needed, so nothing is
        /// checked here.
        /// </summary>
        public PathPrimitive(int[] cmdData, string cmdString, int moveDx = 0, int moveDy = 0)
        {
            data = cmdData;
            commands = cmdString;
            MoveDx = moveDx;
            MoveDy = moveDy;
            lazyOriginalPath = new Lazy<PathGeometry>(() =>
            {
                this.path = new PathGeometry();
                PathFigure path = null;
                // Read position in data; each command advances it by the number of ints it used.
                var index = 0;
                var x = 0;
                var y = 0;
                foreach (var command in commands)
                {
                    switch (command)
                    {
                        case 'M': // MoveTo
                            // A command whose coordinates would run past the end of the array is
                            // skipped without advancing the index. For example, "ML" with 3 ints
                            // moves to (data[0], data[1]) and then ignores the L.
                            if (data.Count() > index + 1)
                            {
                                // A new M ends the figure in progress and adds it unclosed.
                                if (path != null) this.path.Figures.Add(path);
                                path = new PathFigure();
                                x = data[index];
                                y = data[index + 1];
                                path.StartPoint = new Point(x, y);
                                index += 2;
                            }
                            break;

                        case 'L': // LineTo
                            if (data.Count() > index + 1)
                            {
                                var ls = new LineSegment { Point = new Point(data[index], data[index + 1]) };
                                // A line or curve before any M, or after a Z with no new M, has no
                                // figure and is dropped, though its coordinates are still
                                // consumed.
                                if (path != null) path.Segments.Add(ls);
                                index += 2;
                            }
                            break;

                        case 'C': // CubicTo
                            if (data.Count() > index + 5)
                            {
                                var bs = new BezierSegment
                                {
                                    Point1 = new Point(data[index], data[index + 1]),
                                    Point2 = new Point(data[index + 2], data[index + 3]),
                                    Point3 = new Point(data[index + 4], data[index + 5])
                                };
                                if (path != null) path.Segments.Add(bs);
                                index += 6;
                            }
                            break;

                        case 'z':
                        case 'Z':
                            // Closing adds the figure at once and clears it, so a later L or C
                            // without a new M is dropped.
                            if (path != null)
                            {
                                path.IsClosed = true;
                                this.path.Figures.Add(path);
                                path = null;
                            }
                            break;
                    }
                }
                // Adds a trailing figure that was never closed.
                if (path != null) this.path.Figures.Add(path);
                // Guarantees at least one figure, even for empty input, so the edit methods, which
                // all extend the last figure, have something to work on.
                if (!this.path.Figures.Any()) this.path.Figures.Add(new PathFigure { StartPoint = new Point(0, 0) });
                return this.path;
            });
            viewBox = new Size(100, 100);
        }

        /// <summary>
        /// Width and Height truncate the view-box sides to int.
        /// </summary>
        public int Height => (int)viewBox.Height;

        public int MoveDx { get; set; }

        public int MoveDy { get; set; }

        /// <summary>
        /// Reading this forces parsing when nothing has been shown yet.
        /// </summary>
        public PathGeometry Path => path ?? originalPath;

        public int Width => (int)viewBox.Width;

        /// <summary>
        /// Rescales to width by height, then maps the offset back through the inverse scale into
        /// view-box units. For example, with a view box of 100, a width of 200 and an offset of
        /// (50, 30), the result is (25, 15). A zero scale has no inverse, so the result is then (0,
        /// 0).
        /// </summary>
        public System.Drawing.Point AdjustDifference(int width, int height, int offsetX, int offsetY)
        {
            AdjustSizeTo(width, height);
            if (path?.Transform?.Inverse == null) return default(System.Drawing.Point);
            var point = path.Transform.Inverse.Transform(new Point(offsetX, offsetY));
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// Replaces the shown geometry with a new geometry object carrying the parsed figures, fill
        /// rule and transform, so a transform later set on it does not land on the parsed geometry.
        /// </summary>
        public void AdjustSizeTo()
        {
            var original = originalPath;
            path = new PathGeometry();
            path.Figures = original.Figures;
            path.FillRule = original.FillRule;
            path.Transform = original.Transform;
        }

        /// <summary>
        /// Scale per axis is the target size divided by the view-box size. For example, 200 by 50
        /// against 100 by 100 gives 2 and 0.5. A zero view-box side gives a scale of 0 on that
        /// axis.
        /// </summary>
        public void AdjustSizeTo(int width, int height)
        {
            AdjustSizeTo();
            var scaleX = 0.0;
            var scaleY = 0.0;
            if (viewBox.Width != 0) scaleX = (width / viewBox.Width);
            if (viewBox.Height != 0) scaleY = (height / viewBox.Height);
            path.Transform = new ScaleTransform(scaleX, scaleY);
        }

        /// <summary>
        /// When the last figure already has segments, the move goes into a new figure that is
        /// appended after the helper call; otherwise the last figure itself is moved. A
        /// non-positive width or height turns the arc move into a plain move to the point.
        /// </summary>
        public void ArcMoveToD(double pointX, double pointY, double width, double height, double angle)
        {
            var figure = originalPath.Figures.LastOrDefault();
            if (figure == null) return;

            var targetFigure = figure;
            var hasAdded = false;
            if (figure.Segments.Any())
            {
                targetFigure = new PathFigure();
                hasAdded = true;
            }

            if (width <= 0 || height <= 0)
            {
                GeometryHelper.MoveTo(targetFigure, pointX, pointY);
            }
            else
            {
                GeometryHelper.ArcMoveTo(targetFigure, pointX, pointY, width, height, angle);
            }

            if (hasAdded)
            {
                originalPath.Figures.Add(targetFigure);
            }

            path = originalPath;
        }

        public void ArcTo(int pointX, int pointY, int width, int height, int startAngle, int sweepLength)
        {
            ArcToD(pointX, pointY, width, height, startAngle, sweepLength);
        }

        /// <summary>
        /// Extends the last parsed figure, then shows the parsed geometry unscaled.
        /// </summary>
        public void ArcToD(double pointX, double pointY, double width, double height, double startAngle, double sweepLength)
        {
            var figure = originalPath.Figures.LastOrDefault();
            if (figure == null) return;

            GeometryHelper.ArcTo(figure, pointX, pointY, width, height, startAngle, sweepLength);
            path = originalPath;
        }

        public void CloseSubpath()
        {
            // This reads the shown path, building the parsed geometry first if nothing has been
            // shown yet.
            var figure = Path.Figures.LastOrDefault();
            if (figure != null) figure.IsClosed = true;
        }

        /// <summary>
        /// Like the other edits, this appends to the last parsed figure and drops any scaled copy
        /// from view.
        /// </summary>
        public void CubicTo(int controlX1, int controlY1, int controlX2, int controlY2, int endX, int endY)
        {
            var figure = originalPath.Figures.LastOrDefault();
            if (figure == null) return;

            GeometryHelper.CubicTo(figure, new Point(controlX1, controlY1), new Point(controlX2, controlY2), new Point(endX, endY));
            path = originalPath;
        }

        /// <summary>
        /// The four arguments are not used; the result is the bounds of whichever geometry is
        /// currently shown.
        /// </summary>
        public System.Windows.Rect GetBoundingArea(int left, int top, int right, int bottom)
        {
            return this.Path.Bounds;
        }

        /// <summary>
        /// The index counts coordinate pairs, so index 1 reads data[2] and data[3]; a missing value
        /// reads as 0.
        /// </summary>
        public System.Drawing.Point GetElementAt(int index)
        {
            var data = this.data.Skip(index * 2).Take(2);
            return new System.Drawing.Point(data.ElementAtOrDefault(0), data.ElementAtOrDefault(1));
        }

        public int GetElementCount()
        {
            // A trailing unpaired value is not counted; 7 ints give 3.
            return data.Length / 2;
        }

        /// <summary>
        /// Nonzero maps to 1 and every other rule to 0, the same mapping SetFillRule reads.
        /// </summary>
        public int GetFillRule()
        {
            if (Path.FillRule == FillRule.Nonzero)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// As a side effect, this replaces the shown geometry with a rescaled copy. It then lists,
        /// in figure order, each start point, each line end point and the three points of each
        /// Bezier; other segment kinds add nothing. With isTransform false, the raw unscaled
        /// coordinates come back.
        /// </summary>
        public IList<Point> GetPoints(int width, int height, bool isTransform)
        {
            AdjustSizeTo(width, height);
            var pointsData = new List<Point>();
            foreach (var figure in path.Figures)
            {
                pointsData.Add(path.Transform == null || !isTransform ? figure.StartPoint : path.Transform.Transform(figure.StartPoint));
                foreach (var segment in figure.Segments)
                {
                    if (segment is LineSegment)
                    {
                        var ls = segment as LineSegment;
                        pointsData.Add(path.Transform == null || !isTransform ? ls.Point : path.Transform.Transform(ls.Point));
                    }
                    else if (segment is BezierSegment)
                    {
                        var bs = segment as BezierSegment;
                        pointsData.Add(path.Transform == null || !isTransform ? bs.Point1 : path.Transform.Transform(bs.Point1));
                        pointsData.Add(path.Transform == null || !isTransform ? bs.Point2 : path.Transform.Transform(bs.Point2));
                        pointsData.Add(path.Transform == null || !isTransform ? bs.Point3 : path.Transform.Transform(bs.Point3));
                    }
                }
            }
            return pointsData;
        }

        public void LineTo(int pointX, int pointY)
        {
            LineToD(pointX, pointY);
        }

        public void LineToD(double pointX, double pointY)
        {
            var figure = originalPath.Figures.LastOrDefault();
            if (figure == null) return;

            GeometryHelper.LineTo(figure, new Point(pointX, pointY));
            path = originalPath;
        }

        /// <summary>
        /// A non-positive width or height means a straight line; otherwise this becomes an arc with
        /// angle as the start angle and a sweep of 0.
        /// </summary>
        public void LineToD(double pointX, double pointY, double width, double height, double angle)
        {
            if (width <= 0 || height <= 0)
            {
                var figure = originalPath.Figures.LastOrDefault();
                if (figure == null) return;

                GeometryHelper.LineTo(figure, new Point(pointX, pointY));
                path = originalPath;
                return;
            }

            ArcToD(pointX, pointY, width, height, angle, 0);
        }

        public void MoveTo(int pointX, int pointY)
        {
            MoveToD(pointX, pointY);
        }

        /// <summary>
        /// A figure that already has segments is left alone and a new figure starts at the point.
        /// An empty one is moved instead, so repeated moves do not pile up empty figures.
        /// </summary>
        public void MoveToD(double pointX, double pointY)
        {
            var figure = originalPath.Figures.LastOrDefault();
            if (figure == null) return;

            if (figure.Segments.Any())
            {
                originalPath.Figures.Add(new PathFigure { StartPoint = new Point(pointX, pointY) });
            }
            else
            {
                GeometryHelper.MoveTo(figure, pointX, pointY);
            }
            path = originalPath;
        }

        public void SetElementPositionAt(int id, double pointX, double pointY)
        {
        }

        public void SetElementPositionAtInt(int id, double pointX, double pointY)
        {
        }

        /// <summary>
        /// Writes the rule to both geometries so that a later AdjustSizeTo, which copies the parsed
        /// rule, keeps it. 1 means Nonzero; any other value means EvenOdd.
        /// </summary>
        public void SetFillRule(int fillRule)
        {
            path = path??originalPath;
            path.FillRule = fillRule == 1 ? FillRule.Nonzero : FillRule.EvenOdd;
            originalPath.FillRule = path.FillRule;
        }

        /// <summary>
        /// Negative sizes are clamped to 0, which makes AdjustSizeTo produce a zero scale on that
        /// axis.
        /// </summary>
        public void SetViewBox(int width, int height)
        {
            if (width < 0)
            {
                width = 0;
            }
            if (height < 0)
            {
                height = 0;
            }
            this.viewBox = new Size(width, height);
        }
    }
}
