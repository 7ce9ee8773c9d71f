using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Typed reads from read-only dictionaries (binding source values, validation parameters), with the
    /// rules of <see cref="DictionaryExtensions.TryGetValue{T}"/>.
    /// </summary>
    public static class ReadOnlyDictionaryTryGetExtensions
    {
        /// <summary>
        /// Gets the value saved under the key as a T. A number saved as another numeric type is
        /// converted; a missing key, a null or a value that is not a T gives false.
        /// </summary>
        public static bool TryGetValue<T>(this IReadOnlyDictionary<string, object> data, string key, out T value)
        {
            value = default(T);
            if (data == null || key == null || !data.TryGetValue(key, out var stored))
            {
                return false;
            }

            return ((IDictionary<string, object>)new Dictionary<string, object> { { key, stored } }).TryGetValue(key, out value);
        }

        /// <summary>
        /// A dictionary is both kinds of dictionary: its typed read is the one of <see cref="DictionaryExtensions"/>.
        /// </summary>
        public static bool TryGetValue<T>(this Dictionary<string, object> data, string key, out T value)
        {
            return ((IDictionary<string, object>)data).TryGetValue(key, out value);
        }
    }
}
