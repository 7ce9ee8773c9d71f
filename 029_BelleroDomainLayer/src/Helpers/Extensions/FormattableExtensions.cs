using System;

namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Formatting of interpolated strings for generated code.
    /// </summary>
    internal static class FormattableExtensions
    {
        /// <summary>
        /// The interpolated string formatted with the invariant culture (generated Lua must not
        /// take the user's decimal separator).
        /// </summary>
        public static string FormattableInvariant(this object caller, FormattableString formattable) => FormattableString.Invariant(formattable);
    }
}
