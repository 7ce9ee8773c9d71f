namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Helpers on any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>The object as T; throws InvalidCastException when it is not one.</summary>
        public static T Cast<T>(this object value) => (T)value;
    }
}
