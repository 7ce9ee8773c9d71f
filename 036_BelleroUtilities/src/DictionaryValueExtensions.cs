using System.Collections.Generic;

namespace Bellero.Utilities
{
    /// <summary>
    /// Reads of a saved value by key into a variable the caller has already set: the variable
    /// keeps its value when the key is missing or holds no value of that type.
    /// </summary>
    public static class DictionaryValueExtensions
    {
        /// <summary>
        /// Sets value to what is saved under the key when that is a T; returns whether it did.
        /// </summary>
        public static bool TryGetValue<T>(this IDictionary<string, object> data, string key, ref T value)
        {
            if (data != null && key != null && data.TryGetValue(key, out var stored) && stored is T typed)
            {
                value = typed;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets value to what is saved under the key when that is a T; returns whether it did.
        /// </summary>
        public static bool TryGetValue<T>(this IReadOnlyDictionary<string, object> data, string key, ref T value)
        {
            if (data != null && key != null && data.TryGetValue(key, out var stored) && stored is T typed)
            {
                value = typed;
                return true;
            }

            return false;
        }
    }
}
