using System.Text.RegularExpressions;

namespace Bellero.Shared.Extensions
{
    /// <summary>Search texts as the paged lists filter with them: <c>*</c> stands for any text, <c>?</c> for one character.</summary>
    public static partial class StringExtensions
    {
        /// <summary>A search text as a filter pattern: a text without wildcards matches wherever it stands in a value.</summary>
        public static string ToWildCharFilterString(this string value)
        {
            value ??= string.Empty;
            return value.IndexOfAny(new[] { '*', '?' }) >= 0 ? value : "*" + value + "*";
        }

        /// <summary>Whether <paramref name="value"/> matches the filter <paramref name="pattern"/> as a whole.</summary>
        public static bool MatchesWildCharFilter(this string value, string pattern, bool ignoreCase = true)
        {
            var regex = "^" + Regex.Escape(pattern ?? string.Empty).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(value ?? string.Empty, regex, (ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None) | RegexOptions.Singleline);
        }
    }
}
