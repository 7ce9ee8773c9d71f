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
    }
}
