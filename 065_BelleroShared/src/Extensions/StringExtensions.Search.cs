using System;

namespace Bellero.Shared.Extensions
{
    public static partial class StringExtensions
    {
        /// <summary>Whether <paramref name="value"/> holds <paramref name="part"/>, whatever the case of their letters.</summary>
        public static bool ContainsIgnoreCase(this string value, string part) =>
            value != null && part != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
