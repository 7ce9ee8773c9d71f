/*
 * Each method passes fixed number styles to the framework TryParse, giving false and zero for
 * null, empty or out-of-range text.
 */
using System.Globalization;

namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Parsing helpers for the other number types, invariant like TryParseToInt32.
    /// </summary>
    public static partial class StringExtensions
    {
        public static bool TryParseToInt64(this string value, out long result) =>
            long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);

        public static bool TryParseToUInt32(this string value, out uint result) =>
            uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);

        /// <summary>
        /// The invariant group separator is a comma, so "1,234.5" gives 1234.5 and "1,5" gives 15;
        /// Float also takes exponents such as "2e3".
        /// </summary>
        public static bool TryParseToDouble(this string value, out double result) =>
            double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
    }
}
