using System;

namespace Bellero.Infrastructure.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Performs a case-insensitive test for a substring within a string value.
        /// </summary>
        /// <param name="text">A value that will be tested for a substring of non-case-sensitive content.</param>
        /// <param name="value">A value for which a substring will be checked in the test value.</param>
        /// <param name="stringComparison">An optional enumeration value for specifying the comparison type; defaults to using the current culture.</param>
        /// <returns>An indication of whether the supplied value is found in the test text.</returns>
        public static bool CaseInsensitiveContains(this string text, string value, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
        {
            // Throws if text is null; the default comparison uses the current culture.
            return text.IndexOf(value, stringComparison) >= 0;
        }

        /// <summary>
        /// Returns null instead of throwing when the string is null or not an integer.
        /// </summary>
        public static int? TryIntParse(this string item)
        {
            if (!int.TryParse(item, out var index))
            {
                return null;
            }

            return index;
        }
    }
}
