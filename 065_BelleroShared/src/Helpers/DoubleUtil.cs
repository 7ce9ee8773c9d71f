using System;

namespace Bellero.Shared.Helpers
{
    /// <summary>
    /// Comparisons of layout sizes and offsets that tolerate rounding.
    /// </summary>
    public static class DoubleUtil
    {
        // Smallest double such that 1.0 + DBL_EPSILON != 1.0.
        private const double DoubleEpsilon = 2.2204460492503131e-016;

        public static bool IsNaN(double value) => double.IsNaN(value);

        /// <summary>
        /// True when the values are equal or differ only by rounding, relative to their size:
        /// 0.1 + 0.2 and 0.3 are equal here.
        /// </summary>
        public static bool AreEqual(double value1, double value2)
        {
            if (value1 == value2)
            {
                return true;
            }

            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DoubleEpsilon;
            double delta = value1 - value2;
            return -eps < delta && eps > delta;
        }

        /// <summary>True when <paramref name="value1"/> is below <paramref name="value2"/> by more than rounding.</summary>
        public static bool LessThan(double value1, double value2) => value1 < value2 && !AreEqual(value1, value2);

        /// <summary>True when <paramref name="value1"/> is above <paramref name="value2"/> by more than rounding.</summary>
        public static bool GreaterThan(double value1, double value2) => value1 > value2 && !AreEqual(value1, value2);
    }
}
