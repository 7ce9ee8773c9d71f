using System;
using System.Globalization;

namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Parsing helpers that never throw: a null or unparsable text gives false and the default value.
    /// </summary>
    public static partial class StringExtensions
    {
        public static bool TryParseToInt32(this string value, out int result) =>
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);

        public static bool TryParseToBoolean(this string value, out bool result) =>
            bool.TryParse(value?.Trim(), out result);

        /// <summary>A Guid as the store writes it in a key ("6F9619FF-8B86-D011-B42D-00CF4FC964FF", also in brackets or braces).</summary>
        public static bool TryParseToGuidFromDbString(this string value, out Guid result) =>
            Guid.TryParse(value?.Trim().Trim('[', ']'), out result);

        /// <summary>A date and time as invariant text ("03/15/2024 14:05:09", "2024-03-15").</summary>
        public static bool TryParseToDateTime(this string value, out DateTime result) =>
            DateTime.TryParse(value?.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result);

        /// <summary>
        /// The name without the index it ends with (its trailing digits), as a prefix for the next name of its kind;
        /// its first <paramref name="keepLength"/> characters stay, digits among them.
        /// </summary>
        public static string TextPart(this string value, int keepLength = 0)
        {
            var stemLength = value.Length;
            while (stemLength > keepLength && char.IsDigit(value[stemLength - 1]))
            {
                stemLength--;
            }

            return value.Substring(0, stemLength);
        }
    }
}
