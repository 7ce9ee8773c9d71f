namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Class to draw a bezier curve.
    /// </summary>
    internal class Bezier
    {
        /// <summary>
        /// X coordinate of end point 1.
        /// </summary>
        public double x1;

        /// <summary>
        /// Y coordinate of end point 1.
        /// </summary>
        public double y1;

        /// <summary>
        /// X coordinate of control point 1.
        /// </summary>
        public double x2;

        /// <summary>
        /// Y coordinate of control point 1.
        /// </summary>
        public double y2;

        /// <summary>
        /// X coordinate of control point 2.
        /// </summary>
        public double x3;

        /// <summary>
        /// Y coordinate of control point 2.
        /// </summary>
        public double y3;

        /// <summary>
        /// X coordinate of end point 2.
        /// </summary>
        public double x4;

        /// <summary>
        /// Y coordinate of end point 2.
        /// </summary>
        public double y4;

        /// <summary>
        /// Calculates the component of the basis function.
        /// </summary>
        /// <param name="t">parameter value on the Bezier curve</param>
        /// <returns>Component of the basis function</returns>
        public static Tuple<double, double, double, double> coefficients(double t)
        {
            // Cubic Bernstein weights, in the order (1-t)^3, 3t(1-t)^2, 3t^2(1-t), t^3. They
            // always sum to 1; at t = 0.5 they are 0.125, 0.375, 0.375, 0.125.
            double A = 1.0 - t;
            double B = A * A;
            double C = t * t;
            double D = C * t;
            double E = B * A;

            // D and E are derived from C and B before these two lines scale them. Moving the
            // scaling up changes D and E.
            B *= 3.0 * t;
            C *= 3.0 * A;

            return new Tuple<double, double, double, double>(E, B, C, D);
        }

        /// <summary>
        /// Search Bezier intersection point. 
        /// </summary>
        /// <param name="a">Target Bezier curve</param>
        /// <param name="b">Other Bezier curve</param>
        /// <param name="t">Found Intersection point</param>
        /// <returns>true if found, false if not found.</returns>
        public static bool findIntersections(Bezier a, Bezier b, IList<Tuple<double, double>> t)
        {
            // Quick reject: a cubic stays inside the hull of its control points. If the
            // control-point boxes do not overlap, the curves cannot meet and the list is left as
            // it is.
            if (intersectBB(a, b))
            {
                // Second differences of the control points per axis. They are zero for evenly
                // spaced points on a straight line and grow with bending. They set how many
                // halvings are made before each piece is treated as a straight chord.
                var delta2OfControlPointsA1 = new Point(Math.Abs(a.x3 - a.x2 - (a.x2 - a.x1)), Math.Abs(a.y3 - a.y2 - (a.y2 - a.y1)));
                var delta2OfControlPointsA2 = new Point(Math.Abs(a.x4 - a.x3 - (a.x3 - a.x2)), Math.Abs(a.y4 - a.y3 - (a.y3 - a.y2)));
                Point deltaMaxA = default(Point);
                deltaMaxA.X = delta2OfControlPointsA1.X > delta2OfControlPointsA2.X ? delta2OfControlPointsA1.X : delta2OfControlPointsA2.X;
                deltaMaxA.Y = delta2OfControlPointsA1.Y > delta2OfControlPointsA2.Y ? delta2OfControlPointsA1.Y : delta2OfControlPointsA2.Y;

                var delta2OfControlPointsB1 = new Point(Math.Abs(b.x3 - b.x2 - (b.x2 - b.x1)), Math.Abs(b.y3 - b.y2 - (b.y2 - b.y1)));
                var delta2OfControlPointsB2 = new Point(Math.Abs(b.x4 - b.x3 - (b.x3 - b.x2)), Math.Abs(b.y4 - b.y3 - (b.y3 - b.y2)));
                Point deltaMaxB = default(Point);
                deltaMaxB.X = delta2OfControlPointsB1.X > delta2OfControlPointsB2.X ? delta2OfControlPointsB1.X : delta2OfControlPointsB2.X;
                deltaMaxB.Y = delta2OfControlPointsB1.Y > delta2OfControlPointsB2.Y ? delta2OfControlPointsB1.Y : delta2OfControlPointsB2.Y;

                double max = 0;
                // Only the larger axis of a's bound drives a's depth.
                max = (deltaMaxA.X > deltaMaxA.Y ? deltaMaxA.X : deltaMaxA.Y);

                double deptha = 0;
                // Adding 1 and comparing with 1 treats a bound too small to change 1.0 in double
                // precision as flat, which gives depth 0 and no subdivision.
                if ((max * 0.75 * 1.4142135623730951 + 1).Equals(1))
                {
                    deptha = 0;
                }
                else
                {
                    // Math.Ceiling rounds the Global.log4 result up to a whole depth. After the
                    // int cast, any depth of zero or below means the curve is not split.
                    deptha = Math.Ceiling(Global.log4(17377.856254440594 * max));
                }

                // The same rule is applied to b, independently of a.
                max = (deltaMaxB.X > deltaMaxB.Y ? deltaMaxB.X : deltaMaxB.Y);
                double depthb = 0;
                if ((max * 0.75 * 1.4142135623730951 + 1).Equals(1))
                {
                    depthb = 0;
                }
                else
                {
                    depthb = Math.Ceiling(Global.log4(17377.856254440594 * max));
                }

                // Both curves start on the full parameter range 0..1, and their depths are counted
                // down separately.
                return recursivelyIntersect(a, 0.0, 1.0, (int)deptha, b, 0.0, 1.0, (int)depthb, t);
            }

            return false;
        }

        /// <summary>
        /// Find the Bezier curve defined by four points, and return it as a Bezier curve.
        /// </summary>
        /// <param name="p1">The starting point for the Bezier curve</param>
        /// <param name="p2">The first control point for the Bezier curve</param>
        /// <param name="p3">The second control point for the Bezier curve</param>
        /// <param name="p4">The ending point for the Bezier curve</param>
        /// <returns>Found Bezier curve</returns>
        public static Bezier fromPoints(Point p1, Point p2, Point p3, Point p4)
        {
            var bezier = new Bezier
            {
                x1 = p1.X,
                y1 = p1.Y,
                x2 = p2.X,
                y2 = p2.Y,
                x3 = p3.X,
                y3 = p3.Y,
                x4 = p4.X,
                y4 = p4.Y
            };

            return bezier;
        }

        /// <summary>
        /// Returns another section cut from this Bezier curve at start position t0 and ending at t1.
        /// </summary>
        /// <param name="t0">start parameter value</param>
        /// <param name="t1">end parameter value</param>
        /// <returns>Another Bezier curve</returns>
        public Bezier bezierOnInterval(double t0, double t1)
        {
            // common special cases
            if (t0.Equals(0.0) && t1.Equals(1.0))
            {
                // A full range needs no cut, so the same instance is returned rather than a copy.
                return this;
            }

            var other = (Bezier)this.MemberwiseClone();
            Bezier middle = new Bezier();

            other.parameterSplitLeft(t0, middle);
            // After the first split the receiver spans t0..1, so t1 is rescaled into that range.
            // For t0 = 0.25 and t1 = 0.75 this gives 0.5 / 0.75 = 0.667.
            var newT = (t1 - t0) / (1.0 - t0);
            other.parameterSplitLeft(newT, middle);

            return middle;
        }

        /// <summary>
        /// Calculate a section cutting from this Bezier curve.
        /// </summary>
        /// <param name="t0">start parameter value.</param>
        /// <param name="t1">end parameter value.</param>
        /// <returns>Another Bezier curve.</returns>
        public Bezier getSubRange(double t0, double t1)
        {
            var left = new Bezier();
            var right = new Bezier();

            // When Global.qFuzzyIsNull reports t1 - 1.0 as zero, no cut at t1 is made and left is
            // the whole curve.
            if (Global.qFuzzyIsNull(t1 - 1.0))
            {
                left = (Bezier)this.MemberwiseClone();
            }
            else
            {
                right = (Bezier)this.MemberwiseClone();
                right.parameterSplitLeft(t1, left);
            }

            if (!Global.qFuzzyIsNull(t0))
            {
                // left now spans 0..t1, so t0 is rescaled into it. For t0 = 0.2 and t1 = 0.8 this
                // gives 0.25, and after the split left spans t0..t1.
                double newT = t0 / t1;
                left.parameterSplitLeft(newT, right);
            }

            return left;
        }

        /// <summary>
        /// Returns the point for position t on this Bezier curve.
        /// </summary>
        /// <param name="t">parameter value on the Bezier curve</param>
        /// <returns>Point for position t</returns>
        public Point pointAt(double t)
        {
            // De Casteljau evaluation: three rounds of linear interpolation per axis. t = 0 gives
            // (x1, y1) and t = 1 gives (x4, y4).
            double y = 0.0;
            double t0minus1 = 1.0 - t;

            double xab = x1 * t0minus1 + x2 * t;
            double xbc = x2 * t0minus1 + x3 * t;
            double xcd = x3 * t0minus1 + x4 * t;
            double xabc = xab * t0minus1 + xbc * t;
            // xbc is reused to hold the second-round point between xbc and xcd.
            xbc = xbc * t0minus1 + xcd * t;
            var x = xabc * t0minus1 + xbc * t;

            double yab = y1 * t0minus1 + y2 * t;
            double ybc = y2 * t0minus1 + y3 * t;
            double ycd = y3 * t0minus1 + y4 * t;
            double yabc = yab * t0minus1 + ybc * t;
            ybc = ybc * t0minus1 + ycd * t;

            y = yabc * t0minus1 + ybc * t;

            return new Point(x, y);
        }

        /// <summary>
        /// Return the first control point position as a Point object.
        /// </summary>
        /// <returns>End point 1</returns>
        public Point pt1()
        {
            return new Point(x1, y1);
        }

        /// <summary>
        /// Return the second control point position as a Point object.
        /// </summary>
        /// <returns>Control point 1</returns>
        public Point pt2()
        {
            return new Point(x2, y2);
        }

        /// <summary>
        /// Return the third control point position as a Point object.
        /// </summary>
        /// <returns>Control point 2</returns>
        public Point pt3()
        {
            return new Point(x3, y3);
        }

        /// <summary>
        /// Return the fourth control point position as a Point object.
        /// </summary>
        /// <returns>End point 2</returns>
        public Point pt4()
        {
            return new Point(x4, y4);
        }

        /// <summary>
        /// Check whether two Bezier curves intersect.
        /// </summary>
        /// <param name="a">First Bezier curve.</param>
        /// <param name="b">Second Bezier curve.</param>
        /// <returns>
        /// True if intersect, false otherwise</returns>
        private static bool intersectBB(Bezier a, Bezier b)
        {
            // Bounding box of a's four control points, which contains the curve. Once the end
            // points set both sides, x3 and x2 can each widen only one side, so else-if is enough.
            double left11 = 0;
            double right11 = 0;
            double bottom11 = 0;
            double top11 = 0;
            if (a.x1 > a.x4)
            {
                left11 = a.x4;
                right11 = a.x1;
            }
            else
            {
                left11 = a.x1;
                right11 = a.x4;
            }

            if (a.x3 < left11)
            {
                left11 = a.x3;
            }
            else if (a.x3 > right11)
            {
                right11 = a.x3;
            }

            if (a.x2 < left11)
            {
                left11 = a.x2;
            }
            else if (a.x2 > right11)
            {
                right11 = a.x2;
            }

            // bottom and top hold the smaller and the larger y, whatever the screen direction.
            if (a.y1 > a.y4)
            {
                bottom11 = a.y4;
                top11 = a.y1;
            }
            else
            {
                bottom11 = a.y1;
                top11 = a.y4;
            }

            if (a.y3 < bottom11)
            {
                bottom11 = a.y3;
            }
            else if (a.y3 > top11)
            {
                top11 = a.y3;
            }

            if (a.y2 < bottom11)
            {
                bottom11 = a.y2;
            }
            else if (a.y2 > top11)
            {
                top11 = a.y2;
            }

            // The same box, built for b.
            double left12 = 0;
            double right12 = 0;
            double bottom12 = 0;
            double top12 = 0;
            if (b.x1 > b.x4)
            {
                left12 = b.x4;
                right12 = b.x1;
            }
            else
            {
                left12 = b.x1;
                right12 = b.x4;
            }

            if (b.x3 < left12)
            {
                left12 = b.x3;
            }
            else if (b.x3 > right12)
            {
                right12 = b.x3;
            }

            if (b.x2 < left12)
            {
                left12 = b.x2;
            }
            else if (b.x2 > right12)
            {
                right12 = b.x2;
            }

            if (b.y1 > b.y4)
            {
                bottom12 = b.y4;
                top12 = b.y1;
            }
            else
            {
                bottom12 = b.y1;
                top12 = b.y4;
            }

            if (b.y3 < bottom12)
            {
                bottom12 = b.y3;
            }
            else if (b.y3 > top12)
            {
                top12 = b.y3;
            }

            if (b.y2 < bottom12)
            {
                bottom12 = b.y2;
            }
            else if (b.y2 > top12)
            {
                top12 = b.y2;
            }

            // The comparisons are strict, so boxes that only touch at an edge or corner count as
            // overlapping.
            if (left11 > right12 || bottom11 > top12 || left12 > right11 || bottom12 > top11)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check whether two Bezier curves intersect by using the range of parameter values.
        /// </summary>
        /// <param name="a">Bezier curve to check.</param>
        /// <param name="t0">Minimum parameter value of a.</param>
        /// <param name="t1">Maximum parameter value of a.</param>
        /// <param name="deptha">depth of search</param>
        /// <param name="b">Bezier curve to check.</param>
        /// <param name="u0">Minimum parameter value of b.</param>
        /// <param name="u1">Maximum parameter value of b.</param>
        /// <param name="depthb">depth of search</param>
        /// <param name="t">Found intersection point.</param>
        /// <returns>True if found, false if not found.</returns>
        private static bool recursivelyIntersect(Bezier a, double t0, double t1, int deptha, Bezier b, double u0, double u1, int depthb, IList<Tuple<double, double>> t)
        {
            // don't bother if the segmentbounds don't intersect
            // box intersection precheck is done by quadratic parameterbox algorithm for these cases.
            if (deptha > 0)
            {
                // Each level halves a's piece, and both halves are needed for the pairings below.
                var a_segment = new[] { new Bezier(), new Bezier() };

                // split in two halfs
                a.split(a_segment[0], a_segment[1]);

                // Midpoint of a's current range in the parameters of the original curve. Hits in
                // the child pieces are mapped back through it.
                var newT = (t0 + t1) * 0.5;

                // The depths count down independently. When one reaches zero, only the other curve
                // keeps splitting.
                deptha--;
                if (depthb > 0)
                {
                    var b_segment = new[] { new Bezier(), new Bezier() };

                    // split in two halfs
                    b.split(b_segment[0], b_segment[1]);

                    var newU = (u0 + u1) * 0.5;
                    depthb--;

                    if (intersectBB(a_segment[0], b_segment[0]))
                    {
                        // With a null list the search stops at the first hit. With a list, the "&&
                        // t == null" keeps every branch running so that all crossings are
                        // collected.
                        if (recursivelyIntersect(a_segment[0], t0, newT, deptha, b_segment[0], u0, newU, depthb, t) && t == null)
                        {
                            return true;
                        }
                    }

                    if (intersectBB(a_segment[1], b_segment[0]))
                    {
                        if (recursivelyIntersect(a_segment[1], newT, t1, deptha, b_segment[0], u0, newU, depthb, t) && t == null)
                        {
                            return true;
                        }
                    }

                    if (intersectBB(a_segment[0], b_segment[1]))
                    {
                        if (recursivelyIntersect(a_segment[0], t0, newT, deptha, b_segment[1], newU, u1, depthb, t) && t == null)
                        {
                            return true;
                        }
                    }

                    if (intersectBB(a_segment[1], b_segment[1]))
                    {
                        if (recursivelyIntersect(a_segment[1], newT, t1, deptha, b_segment[1], newU, u1, depthb, t) && t == null)
                        {
                            return true;
                        }
                    }

                    if (t == null)
                    {
                        return false;
                    }

                    // With a list, the result is whether it holds any entry, including entries
                    // already present before the call.
                    return t.Any();
                }
                else
                {
                    // b is at its depth limit, so it is paired whole with each half of a.
                    if (intersectBB(a_segment[0], b))
                    {
                        if (recursivelyIntersect(a_segment[0], t0, newT, deptha, b, u0, u1, depthb, t) && t == null)
                        {
                            return true;
                        }
                    }

                    if (intersectBB(a_segment[1], b))
                    {
                        if (recursivelyIntersect(a_segment[1], newT, t1, deptha, b, u0, u1, depthb, t) && t == null)
                        {
                            return true;
                        }
                    }

                    if (t == null)
                    {
                        return false;
                    }

                    return t.Any();
                }
            }
            else if (depthb > 0)
            {
                var b_segment = new[] { new Bezier(), new Bezier() };

                // split in two halfs
                b.split(b_segment[0], b_segment[1]);

                var newU = (u0 + u1) * 0.5;
                depthb--;

                if (intersectBB(a, b_segment[0]))
                {
                    if (recursivelyIntersect(a, t0, t1, deptha, b_segment[0], u0, newU, depthb, t) && t == null)
                    {
                        return true;
                    }
                }

                if (intersectBB(a, b_segment[1]))
                {
                    if (recursivelyIntersect(a, t0, t1, deptha, b_segment[1], newU, u1, depthb, t) && t == null)
                    {
                        return true;
                    }
                }

                if (t == null)
                {
                    return false;
                }

                return t.Any();
            }

            // end of resursion
            // see if we can find an intersection by a simple line intersection
            var ax = a.x4 - a.x1;
            var ay = a.y4 - a.y1;
            var bx = b.x4 - b.x1;
            var by = b.y4 - b.y1;

            var cx = b.x1 - a.x1;
            var cy = b.y1 - a.y1;

            // Cross product of the two chords, each running from end point to end point. It is
            // zero for parallel chords.
            double denominator = bx * ay - by * ax;
            double n1_live = 1.0 + denominator;

            // When 1 + denominator equals 1, the chords are parallel or too close to parallel for
            // double precision, so no crossing is reported.
            if (n1_live.Equals(1.0))
            {
                return false;
            }

            double num_scale = 1.0 / denominator;
            // u is the position along a's chord and v the position along b's chord. Each runs from
            // 0 at the chord's start to 1 at its end.
            var u = (bx * cy - by * cx) * num_scale;
            var v = (ax * cy - ay * cx) * num_scale;
            // Both ends are inclusive, so a crossing that lands exactly on a split point can be
            // found by each of the two neighbouring pieces and added twice.
            if (u < 0 || u > 1.0 || v < 0 || v > 1.0)
            {
                return false;
            }

            if (t != null)
            {
                // Maps the chord position back to the original curve. A range of 0.5..0.75 with u
                // = 0.4 gives 0.5 + 0.4 * 0.25 = 0.6.
                var ta = t0 + u * (t1 - t0);
                var tb = u0 + v * (u1 - u0);

                var value = new Tuple<double, double>(ta, tb);
                t.Add(value);
            }

            return true;
        }

        /// <summary>
        /// parameter split left method for bezier library. 
        /// </summary>
        /// <param name="t">t(0-1) pos</param>
        /// <param name="left">left side bezier when split.</param>
        private void parameterSplitLeft(double t, Bezier left)
        {
            // De Casteljau split at t. left receives the piece 0..t and the receiver is
            // overwritten with the piece t..1; x4 and y4 keep their values.
            left.x1 = x1;
            left.y1 = y1;

            left.x2 = x1 + t * (x2 - x1);
            left.y2 = y1 + t * (y2 - y1);

            left.x3 = x2 + t * (x3 - x2);
            left.y3 = y2 + t * (y3 - y2);

            // The order matters here. x3 is moved before x2 reads it, and left.x3 briefly holds a
            // first-round point before it becomes the second-round one.
            x3 += t * (x4 - x3);
            y3 += t * (y4 - y3);
            x2 = left.x3 + t * (x3 - left.x3);
            y2 = left.y3 + t * (y3 - left.y3);
            left.x3 = left.x2 + t * (left.x3 - left.x2);
            left.y3 = left.y2 + t * (left.y3 - left.y2);

            // The split point both ends left and starts the receiver.
            left.x4 = x1 = left.x3 + t * (x2 - left.x3);
            left.y4 = y1 = left.y3 + t * (y2 - left.y3);
        }

        /// <summary>
        /// split method for bezier library class. 
        /// </summary>
        /// <param name="firstHalf">first half side when split.</param>
        /// <param name="secondHalf">second half side when split.</param>
        private void split(Bezier firstHalf, Bezier secondHalf)
        {
            // Split at t = 0.5 without changing the receiver. On x, the points 0, 3, 6, 9 give 0,
            // 1.5, 3, 4.5 and 4.5, 6, 7.5, 9.
            var c = (x2 + x3) * 0.5;
            firstHalf.x2 = (x1 + x2) * 0.5;
            secondHalf.x3 = (x3 + x4) * 0.5;
            firstHalf.x1 = x1;
            secondHalf.x4 = x4;
            firstHalf.x3 = (firstHalf.x2 + c) * 0.5;
            secondHalf.x2 = (secondHalf.x3 + c) * 0.5;
            // Both halves share the point at t = 0.5.
            firstHalf.x4 = secondHalf.x1 = (firstHalf.x3 + secondHalf.x2) * 0.5;

            c = (y2 + y3) / 2.0;
            firstHalf.y2 = (y1 + y2) * 0.5;
            secondHalf.y3 = (y3 + y4) * 0.5;
            firstHalf.y1 = y1;
            secondHalf.y4 = y4;
            firstHalf.y3 = (firstHalf.y2 + c) * 0.5;
            secondHalf.y2 = (secondHalf.y3 + c) * 0.5;
            firstHalf.y4 = secondHalf.y1 = (firstHalf.y3 + secondHalf.y2) * 0.5;
        }
    }
}
