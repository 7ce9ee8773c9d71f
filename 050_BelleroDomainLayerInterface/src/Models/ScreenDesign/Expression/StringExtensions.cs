/*
 * Provides string helpers that cut text up to the first instance of a character, or remove a given
 * prefix or suffix. Null or empty input gives an empty string, and input without a match comes
 * back unchanged.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression
{
    public static class StringExtensions
    {
        /// <summary>
        /// Example: "a.b.c" with '.' gives "b.c"; without the character the text is returned as it
        /// is.
        /// </summary>
        public static string RemoveHeadToFindFirstChar(this string text, char splitChar)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            var index = text.IndexOf(splitChar);
            if (index < 0)
            {
                return text;
            }
            return text.Remove(0, index + 1);
        }

        /// <summary>
        /// Compares ignoring case in the invariant culture by default; the match is removed from
        /// its last occurrence to the end, so "Value.TXT" with ".txt" gives "Value".
        /// </summary>
        public static string RemoveIfEndsWith(this string text, string end, StringComparison culture = StringComparison.InvariantCultureIgnoreCase)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(end))
            {
                return text;
            }
            if (!text.EndsWith(end, culture))
            {
                return text;
            }
            var index = text.LastIndexOf(end, culture);
            return text.Remove(index);
        }

        /// <summary>
        /// Only one occurrence is removed, so "////x" with "//" gives "//x"; an empty prefix
        /// returns the text unchanged.
        /// </summary>
        public static string RemoveIfStartsWith(this string text, string start, StringComparison culture = StringComparison.InvariantCultureIgnoreCase)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(start))
            {
                return text;
            }
            if (!text.StartsWith(start, culture))
            {
                return text;
            }
            return text.Remove(0, start.Length);
        }
    }
}
