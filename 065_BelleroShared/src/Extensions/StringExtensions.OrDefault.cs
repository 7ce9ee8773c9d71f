namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Parsing that falls back to a given value.
    /// </summary>
    public static partial class StringExtensions
    {
        /// <summary>The number the text holds (invariant), or <paramref name="defaultValue"/> when it holds none.</summary>
        public static long TryParseToInt64OrDefault(this string value, long defaultValue) =>
            value.TryParseToInt64(out var result) ? result : defaultValue;

        /// <summary>The member of <typeparamref name="T"/> the text names (case ignored), or <paramref name="defaultValue"/> when it names none.</summary>
        public static T TryParseToEnumOrDefault<T>(this string value, T defaultValue) where T : struct =>
            System.Enum.TryParse(value, true, out T result) ? result : defaultValue;
        /// <summary>The number the text holds (invariant), or <paramref name="defaultValue"/> when it holds none.</summary>
        public static int TryParseToInt32OrDefault(this string value, int defaultValue = 0) =>
            value.TryParseToInt32(out var result) ? result : defaultValue;

        /// <summary>Whether the text names a member of <typeparamref name="T"/> (case ignored), handed back in <paramref name="result"/>.</summary>
        public static bool TryParseToEnum<T>(this string value, out T result) where T : struct =>
            System.Enum.TryParse(value, true, out result);
    }
}
