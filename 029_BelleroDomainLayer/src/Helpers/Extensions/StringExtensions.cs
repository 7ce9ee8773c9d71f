namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Extension methods for strings.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// The text itself, or empty text for null.
        /// </summary>
        public static string EmptyStringIfDefault(this string value) => value ?? string.Empty;
    }
}
