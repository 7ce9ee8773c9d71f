namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Helpers on any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>The object as T; throws InvalidCastException when it is not one.</summary>
        public static T Cast<T>(this object value) => (T)value;

        /// <summary>The value itself; throws when it is null, naming it <paramref name="name"/>.</summary>
        public static T CheckNotNull<T>(this T value, string name) where T : class =>
            value ?? throw new System.ArgumentNullException(name);

        /// <summary>The object as T; null when it is not one.</summary>
        public static T As<T>(this object value) where T : class => value as T;
    }
}
