namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    using System;

    /// <summary>
    /// Number helpers of the curve code: fuzzy comparisons of doubles, degrees to radians and the
    /// base-4 logarithm that gives the split depth of a curve.
    /// </summary>
    internal static class Global
    {
        /// <summary>
        /// True when d is zero up to 1e-12.
        /// </summary>
        public static bool qFuzzyIsNull(double d)
        {
            return Math.Abs(d) <= 0.000000000001;
        }

        /// <summary>
        /// True when p1 and p2 differ by no more than a 1e-12 part of the smaller of the two;
        /// against zero only zero itself compares equal.
        /// </summary>
        public static bool qFuzzyCompare(double p1, double p2)
        {
            return Math.Abs(p1 - p2) * 1000000000000.0 <= Math.Min(Math.Abs(p1), Math.Abs(p2));
        }

        public static double qDegreesToRadians(double degrees)
        {
            return degrees * (Math.PI / 180.0);
        }

        public static double log4(double x)
        {
            return Math.Log(x) / Math.Log(4.0);
        }
    }
}
