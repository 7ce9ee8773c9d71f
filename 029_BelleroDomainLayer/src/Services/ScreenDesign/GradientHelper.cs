/*
 * Converts between a gradient angle in degrees and a start/end point pair on a 0–100 grid, using
 * two lookup tables keyed on multiples of 45. An angle not in the table falls back to a
 * left-to-right horizontal pair. A point pair not in the reverse table maps to 0. The reverse
 * table looks up its tuple keys with a custom element-wise comparer.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace Bellero.DomainLayer.Services.ScreenDesign
{
    public static class GradientHelper
    {
        /// <summary>
        /// Equality and hashing over four-item tuples, comparing each item with its type's default
        /// comparer.
        /// </summary>
        private class TupleComparer<T1, T2, T3, T4> : EqualityComparer<Tuple<T1, T2, T3, T4>>
        {
            private static readonly IEqualityComparer<T1> comparer1 = EqualityComparer<T1>.Default;
            private static readonly IEqualityComparer<T2> comparer2 = EqualityComparer<T2>.Default;
            private static readonly IEqualityComparer<T3> comparer3 = EqualityComparer<T3>.Default;
            private static readonly IEqualityComparer<T4> comparer4 = EqualityComparer<T4>.Default;

            public override bool Equals(Tuple<T1, T2, T3, T4> x, Tuple<T1, T2, T3, T4> y)
            {
                if ((null == x) || (null == y))
                {
                    // When at least one side is null, == compares references, so the result is
                    // true only when both are null.
                    return x == y;
                }

                return comparer1.Equals(x.Item1, y.Item1) &&
                       comparer2.Equals(x.Item2, y.Item2) &&
                       comparer3.Equals(x.Item3, y.Item3) &&
                       comparer4.Equals(x.Item4, y.Item4);
            }

            public override int GetHashCode(Tuple<T1, T2, T3, T4> obj)
            {
                if (null == obj)
                {
                    return 0;
                }

                // Folds the item hashes as hash = 31*hash XOR next. For example, item hashes 1, 2,
                // 3, 4 give 29, then 896, then 27780.
                int hash = comparer1.GetHashCode(obj.Item1);
                hash = (31 * hash) ^ comparer2.GetHashCode(obj.Item2);
                hash = (31 * hash) ^ comparer3.GetHashCode(obj.Item3);
                hash = (31 * hash) ^ comparer4.GetHashCode(obj.Item4);

                return hash;
            }
        }

        /// <summary>
        /// Each key maps to (startX, startY, endX, endY). For example, 90 runs from the bottom
        /// (50,100) up to the top (50,0). 180 runs from the left (0,50) to the right (100,50), and
        /// 0 runs right to left.
        /// </summary>
        private static Dictionary<double, Tuple<double, double, double, double>> angleToStartEndPointtable = new Dictionary<double, Tuple<double, double, double, double>>()
        {
            {180, new Tuple<double, double, double, double>(  0,   50, 100,  50)},
            {  0, new Tuple<double, double, double, double>(100,   50,   0,  50)},
            {270, new Tuple<double, double, double, double>( 50,    0,  50, 100)},
            { 90, new Tuple<double, double, double, double>( 50,  100,  50,   0)},
            {225, new Tuple<double, double, double, double>(  0,    0, 100, 100)},
            {315, new Tuple<double, double, double, double>(100,    0,   0, 100)},
            { 45, new Tuple<double, double, double, double>(100,  100,   0,   0)},
            {135, new Tuple<double, double, double, double>(  0,  100, 100,   0)},
        };

        /// <summary>
        /// Holds the same pairs reversed, plus (0,0,100,0), a left-to-right line along the top
        /// edge, which also maps to 0.
        /// </summary>
        private static Dictionary<Tuple<double, double, double, double>, double> startEndPointToAngleTable = new Dictionary<Tuple<double, double, double, double>, double>(new TupleComparer<double, double, double, double>())
        {
            {new Tuple<double, double, double, double>(  0,   0, 100,   0), 0},
            {new Tuple<double, double, double, double>(  0,  50, 100,  50), 180},
            {new Tuple<double, double, double, double>(100,  50,   0,  50), 0},
            {new Tuple<double, double, double, double>( 50,   0,  50, 100), 270},
            {new Tuple<double, double, double, double>( 50, 100,  50,   0), 90},
            {new Tuple<double, double, double, double>(  0,   0, 100, 100), 225},
            {new Tuple<double, double, double, double>(100,   0,   0, 100), 315},
            {new Tuple<double, double, double, double>(100, 100,   0,   0), 45},
            {new Tuple<double, double, double, double>(  0, 100, 100,   0), 135},
        };

        public static void AngleToStartEndPoint(double angle, out Point startPoint, out Point endPoint )
        {
            // 360 is folded to 0 because the table has no 360 key. Other out-of-range values such
            // as 405 or -45 are not normalized and take the fallback below.
            if (angle.Equals(360))
            {
                angle = 0;
            }

            startPoint = new Point();
            endPoint = new Point();
            
            // Keys match only exact doubles, so 44.9 lands here too. The fallback equals the 180
            // entry, so any unlisted angle renders left to right.
            if (!angleToStartEndPointtable.ContainsKey(angle))
            {
                startPoint.X = 0;
                startPoint.Y = 50;
                endPoint.X = 100;
                endPoint.Y = 50;
                return;
            }

            var startEndPoint = angleToStartEndPointtable[angle];
            startPoint.X = startEndPoint.Item1;
            startPoint.Y = startEndPoint.Item2;
            endPoint.X = startEndPoint.Item3;
            endPoint.Y = startEndPoint.Item4;
        }

        public static double StartEndPointToAngle(Point startPoint, Point endPoint)
        {
            // Requires exact coordinate equality, so (0, 50.0001, 100, 50) finds no entry.
            var tuple = new Tuple<double, double, double, double>( startPoint.X, startPoint.Y, endPoint.X, endPoint.Y );
            if( startEndPointToAngleTable.ContainsKey( tuple ))
            {
                return startEndPointToAngleTable[tuple];
            }
            // Unmatched pairs return 0, the same value as the genuine 0° entries, so callers
            // cannot tell the two apart.
            return 0;
        }
    }
}
