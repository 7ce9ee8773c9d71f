/*
 * Provides geometry helpers on System.Windows types: the pen-aware bounds of a line segment, the
 * parameter at which a cubic Bézier curve meets a circle, and the conversion of an elliptical arc
 * into cubic Bézier segments. findIntersection builds its circle with qt_curves_for_arc. That
 * method splits an arc into quarter-ellipse curves, trims the first and last of them with
 * parameters from qt_t_for_arc_angle, and pins the endpoints with qt_find_ellipse_coords. Angles
 * are in degrees, with 0 at the right of the rect and 90 at its top, and y pointing down.
 */
using BRASANO.GalbeNor.Interfaces.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using static System.Math;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
	internal static class Stroker
	{
		/// <summary>
		/// Sets the control-point distance of each quarter-ellipse curve as a fraction of the half
		/// axis; qt_t_for_arc_angle and qt_find_ellipse_coords assume the same value, so all three
		/// must share this constant.
		/// </summary>
		private const double bezierArcMagic = 0.5522847498;

		/// <summary>
		/// ペンを考慮した線分に外接する矩形の座標を返却します。
		/// </summary>
		/// <param name="x1">始点</param>
		/// <param name="y1">始点</param>
		/// <param name="x2">終点</param>
		/// <param name="y2">終点</param>
		/// <param name="pen">ペン</param>
		/// <returns>外接する矩形</returns>
		public static Rect boundingRectIncludePenWidth(int x1, int y1, int x2, int y2, Pen pen)
		{
			var line = new LineGeometry(
				new Point(x1, y1),
				new Point(x2, y2)
				);

			// Widening turns the stroke into its outline, so Bounds includes the pen's thickness
			// and caps, not only the two endpoints.
			return line.GetWidenedPathGeometry(pen).Bounds;
		}

		/// <summary>
		/// 線分と円弧の交点のパラメータを返却します。
		/// </summary>
		/// <param name="points">線分の座標</param>
		/// <param name="ccX">円の中心</param>
		/// <param name="ccY">円の中心</param>
		/// <param name="radius">半径</param>
		/// <returns>交点のパラメータ</returns>
		public static double findIntersection(double[] points, double ccX, double ccY, double radius)
		{
			// Holds one start point plus the 12 points returned for a full circle; consecutive
			// groups of four, sharing their endpoints, form the four quarter curves.
			var rectPoints = new Point[13];

			var rct = new Rect((ccX - radius), (ccY - radius), (radius * 2), (radius * 2));
			// A sweep of -360 from angle 0 returns rectPts[0] as the start and rectPts[1..12],
			// running right, bottom, left, top and back to right on screen.
			var tpl = qt_curves_for_arc(rct, 0, -360);

			rectPoints[0] = tpl.Item1;
			Array.Copy(tpl.Item2, 0, rectPoints, 1, tpl.Item3);

			var beziers = new List<Bezier>();
			// i = 0, 3, 6, 9 takes points i..i+3, so each quarter ends where the next one begins.
			for (int i = 0; i < 12; i += 3)
			{
				beziers.Add(Bezier.fromPoints(rectPoints[i], rectPoints[i + 1], rectPoints[i + 2], rectPoints[i + 3]));
			}
			// Sets the accepted relative radius error, which is larger for small circles: radius 1
			// gives 0.10, and radius 6 and above gives the 0.05 floor.
			var distanceThreshold = Math.Max((11 - radius) * 0.01, 0.05);
			// points holds eight doubles: the x,y of the start, the two control points and the end
			// of the curve under test.
			var lineBezier = Bezier.fromPoints(new Point(points[0], points[1]), new Point(points[2], points[3]), new Point(points[4], points[5]), new Point(points[6], points[7]));
			// Tries the quarters in the order right-bottom, bottom-left, left-top, top-right, and
			// the first close-enough hit wins.
			for (int i = 0; i < 4; i++)
			{
				var circarcBezier = beziers.ElementAt(i);
				var intersections = new List<Tuple<double, double>>();
				Bezier.findIntersections(lineBezier, circarcBezier, intersections);
				if (intersections.Count > 0)
				{
					// Only the first intersection of each quarter is checked; its Item1 is
					// evaluated on lineBezier, so it is treated as the parameter on that curve.
					var v1 = intersections.ElementAt(0).Item1;
					var pt3 = lineBezier.pointAt(v1);

					var dist = Math.Sqrt(Math.Pow(ccX - pt3.X, 2) + Math.Pow(ccY - pt3.Y, 2));
					// Measures the relative miss against the true circle, because the quarter
					// curves only approximate it: radius 10 at distance 10.3 gives 0.03.
					var delta = Math.Abs(radius - dist) / radius;
					if (delta < distanceThreshold)
					{
						return v1;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// 内接矩形でのベジェ曲線を返却します。
		/// </summary>
		/// <param name="rect">内接矩形</param>
		/// <param name="startAngle">開角</param>
		/// <param name="sweepLength">角度</param>
		public static Tuple<Point, Point[], int> qt_curves_for_arc(Rect rect, double startAngle, double sweepLength)
		{
			var index = 0;

			double x = rect.X;
			double y = rect.Y;

			double w = rect.Width;
			double halfW = rect.Width / 2;
			double hw = halfW * bezierArcMagic;

			double h = rect.Height;
			double halfH = rect.Height / 2;
			double hh = halfH * bezierArcMagic;

			// Thirteen points go round the ellipse, starting and ending at the right middle and
			// passing through the bottom, left and top; every third point lies on the ellipse, and
			// the two between are control points offset by bezierArcMagic times the half size.
			Point[] rectPts = new[]{
				   new Point( x + w, y + halfH ),
				   new Point( x + w, y + halfH + hh ),
				   new Point( x + halfW + hw, y + h ),
				   new Point( x + halfW, y + h ),
				   new Point( x + halfW - hw, y + h ),
				   new Point( x, y + halfH + hh ),
				   new Point( x, y + halfH ),
				   new Point( x, y + halfH - hh ),
				   new Point( x + halfW - hw, y ),
				   new Point( x + halfW, y ),
				   new Point( x + halfW + hw, y ),
				   new Point( x + w, y + halfH - hh ),
				   new Point( x + w, y + halfH ),
				   new Point(),
				   new Point(),
				   new Point(),
			   };

			Point[] points = new Point[rectPts.Length];

			// Special case for fast drawing of common UI angles: 90, 180, 270 and 360 degrees
			if (sweepLength > 360)
			{
				sweepLength = 360;
			}
			else if (sweepLength < -360)
			{
				sweepLength = -360;
			}

			// Full circles starting at 0 skip segment splitting: +360 returns the points reversed
			// (right, top, left, bottom, right), and -360 returns them in stored order.
			if (startAngle.Equals(0))
			{
				if (sweepLength.Equals(360))
				{
					for (int i = 11; i >= 0; i--)
					{
						points[index++] = rectPts[i];
					}
					return new Tuple<Point, Point[], int>(rectPts[12], points, index);
				}
				else if (sweepLength.Equals(-360))
				{
					for (int i = 1; i <= 12; i++)
					{
						points[index++] = rectPts[i];
					}
					return new Tuple<Point, Point[], int>(rectPts[0], points, index);
				}
			}

			// Quarter indices in 90 degree steps are floored so that negative angles map
			// correctly: a start of -30 gives segment -1.
			int startSegment = (int)Floor(startAngle / 90);
			int endSegment = (int)Floor((startAngle + sweepLength) / 90);

			// These are the fractions through the start and end quarters; start 45 with sweep 90
			// gives 0.5 for both, with segments 0 and 1.
			var startT = (startAngle - startSegment * 90) / 90;
			var endT = (startAngle + sweepLength - endSegment * 90) / 90;

			int delta = sweepLength > 0 ? 1 : -1;
			// For negative sweeps the fractions are measured from the other end of each quarter,
			// because the curves are then walked backwards.
			if (delta < 0)
			{
				startT = 1 - startT;
				endT = 1 - endT;
			}

			// avoid empty start segment
			if (Global.qFuzzyIsNull((startT - 1)))
			{
				// For example, start 90 with sweep -45 lands in segment 1 with startT 1 after
				// flipping, so the walk begins at segment 0 with startT 0 instead of emitting an
				// empty piece.
				startT = 0;
				startSegment += delta;
			}

			// avoid empty end segment
			if (Global.qFuzzyIsNull(endT))
			{
				endT = 1;
				endSegment -= delta;
			}

			// Converts the angle fractions into curve parameters, because equal parameter steps
			// along a quarter curve are not equal angles.
			startT = qt_t_for_arc_angle(startT * 90);
			endT = qt_t_for_arc_angle(endT * 90);

			bool splitAtStart = !Global.qFuzzyIsNull(startT);
			bool splitAtEnd = !Global.qFuzzyIsNull(endT - 1);

			// Marks one past the last segment in the walking direction; the loop runs until i
			// reaches it.
			int end = endSegment + delta;

			// empty arc?
			if (startSegment == end)
			{
				// With no segment to walk, only the on-curve corner is returned, with a count of
				// 0.
				int quadrant = 3 - ((startSegment % 4) + 4) % 4;
				int arcIndex = 3 * quadrant;
				return new Tuple<Point, Point[], int>(delta > 0 ? rectPts[arcIndex + 3] : rectPts[arcIndex], points, index);
			}

			// Exact start and end points on the ellipse; the end overwrites the last emitted
			// point, so rounding in the split curves cannot move it.
			var coords = qt_find_ellipse_coords(rect, startAngle, sweepLength);
			var point1 = coords.Item1;
			var point2 = coords.Item2;


			for (int i = startSegment; i != end; i += delta)
			{
				// ((i % 4) + 4) % 4 keeps negative segments in 0..3; segment 0 (0 to 90 degrees)
				// maps to quadrant 3, whose points 9..12 run from the top to the right, so
				// ascending angles read them backwards.
				int quadrant = 3 - ((i % 4) + 4) % 4;
				int arcIndex = 3 * quadrant;

				Bezier b;
				if (delta > 0)
				{
					b = Bezier.fromPoints(rectPts[arcIndex + 3], rectPts[arcIndex + 2], rectPts[arcIndex + 1], rectPts[arcIndex]);
				}
				else
				{
					b = Bezier.fromPoints(rectPts[arcIndex], rectPts[arcIndex + 1], rectPts[arcIndex + 2], rectPts[arcIndex + 3]);
				}

				// startSegment == endSegment never changes, so a zero-length arc returns on the
				// first pass with no points.
				if (startSegment == endSegment && Global.qFuzzyCompare(startT, endT))
				{
					return new Tuple<Point, Point[], int>(point1, points, index);
				}

				else if (i == startSegment)
				{
					// The first segment is trimmed at startT, and also at endT when the arc starts
					// and ends inside it; middle segments are copied whole.
					if (i == endSegment && splitAtEnd)
					{
						b = b.bezierOnInterval(startT, endT);
					}
					else if (splitAtStart)
					{
						b = b.bezierOnInterval(startT, 1);
					}
				}
				else if (i == endSegment && splitAtEnd)
				{
					b = b.bezierOnInterval(0, endT);
				}

				// Each segment adds its two control points and its end point; its start is the
				// previous end or the returned start point.
				points[index++] = b.pt2();
				points[index++] = b.pt3();
				points[index++] = b.pt4();
			}
			points[index - 1] = point2;
			return new Tuple<Point, Point[], int>(point1, points, index);
		}

		/// <summary>
		/// Returns the points on the ellipse inscribed in r at angle and at angle + length, using
		/// the same quarter-curve approximation as qt_curves_for_arc, so the endpoints agree with
		/// the emitted curves.
		/// </summary>
		public static Tuple<Point, Point> qt_find_ellipse_coords(Rect r, double angle, double length)
		{
			double xRadius = r.Width / 2;
			double yRadius = r.Height / 2;

			double[] angles = new[] { angle, angle + length };
			Point[] values = new Point[2];
			for (int i = 0; i < values.Length; i++)
			{
				// Normalises the angle to [0, 360): -90 becomes 270 and 450 becomes 90.
				double theta = angles[i] - 360 * Floor(angles[i] / 360);
				double t = theta / 90;

				int quadrant = (int)(t);
				t -= quadrant;

				t = qt_t_for_arc_angle(90 * t);

				// in the right quadrants we need to calculate backwards, since we always calculate the positive
				// t-value which goes the opposite direction. only x and y values need to be swapped, since
				// the magnitude will remain the same for sin and cos. That's not true for the tangent, but that
				// is not needed in this context.
				if ((quadrant & 1) != 0)
					t = 1 - t;

				var res = Bezier.coefficients(t);
				var a = res.Item1;
				var bx = res.Item2;
				var cx = res.Item3;
				var dx = res.Item4;

				var unitPoint = new Point(a + bx + cx * bezierArcMagic, dx + cx + bx * bezierArcMagic);
				// The sign flips move the result into the right quadrant: quadrants 1 and 2 lie
				// left of the centre, and 0 and 1 lie above it (negative y).
				if (quadrant == 1 || quadrant == 2)
					unitPoint.X = -unitPoint.X;
				if (quadrant == 0 || quadrant == 1)
					unitPoint.Y = -unitPoint.Y;

				Point rpt = StrokerExtensions.Center(r);
				Point scaledPoint = new Point(xRadius * unitPoint.X, yRadius * unitPoint.Y);
				values[i].X = rpt.X + scaledPoint.X;
				values[i].Y = rpt.Y + scaledPoint.Y;
			}
			return new Tuple<Point, Point>(values[0], values[1]);
		}

		/// <summary>
		/// 角度に対する中心点からのパラメータを返却します。
		/// </summary>
		/// <param name="angle">角度</param>
		/// <returns>パラメータ</returns>
		private static double qt_t_for_arc_angle(double angle)
		{
			// The ends of the quarter map straight to 0 and 1, which also keeps the Newton steps
			// below away from their zero derivative at tc = 0.
			if (Global.qFuzzyIsNull(angle))
				return 0;

			if (Global.qFuzzyCompare(angle, 90.0))
				return 1;

			double radians = Global.qDegreesToRadians(angle);
			double cosAngle = Cos(radians);
			double sinAngle = Sin(radians);

			// initial guess
			double tc = angle / 90.0;
			// do some iterations of newton's method to approximate cosAngle
			// finds the zero of the function b.pointAt(tc).x - cosAngle
			tc -= ((((2 - 3 * bezierArcMagic) * tc + 3 * (bezierArcMagic - 1)) * tc) * tc + 1 - cosAngle)
				 / (((6 - 9 * bezierArcMagic) * tc + 6 * (bezierArcMagic - 1)) * tc);
			tc -= ((((2 - 3 * bezierArcMagic) * tc + 3 * (bezierArcMagic - 1)) * tc) * tc + 1 - cosAngle)
				 / (((6 - 9 * bezierArcMagic) * tc + 6 * (bezierArcMagic - 1)) * tc);

			// initial guess
			double ts = tc;
			// do some iterations of newton's method to approximate sinAngle
			// finds the zero of the function b.pointAt(tc).y - sinAngle
			ts -= ((((3 * bezierArcMagic - 2) * ts - 6 * bezierArcMagic + 3) * ts + 3 * bezierArcMagic) * ts - sinAngle)
				 / (((9 * bezierArcMagic - 6) * ts + 12 * bezierArcMagic - 6) * ts + 3 * bezierArcMagic);
			ts -= ((((3 * bezierArcMagic - 2) * ts - 6 * bezierArcMagic + 3) * ts + 3 * bezierArcMagic) * ts - sinAngle)
				 / (((9 * bezierArcMagic - 6) * ts + 12 * bezierArcMagic - 6) * ts + 3 * bezierArcMagic);
			// Returns the mean of the two estimates, because each Newton run matches only one
			// coordinate.
			return (tc + ts) * 0.5;
		}
	}

	/// <summary>
	/// qt_find_ellipse_coords uses Center to find the ellipse centre of a rect.
	/// </summary>
	internal static class StrokerExtensions
	{
		/// <summary>
		/// 矩形の中心座標を返却します。
		/// </summary>
		/// <param name="rect">矩形</param>
		/// <returns>中心座標</returns>
		public static Point Center(this Rect rect)
		{
			return new Point(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
		}
	}
}
