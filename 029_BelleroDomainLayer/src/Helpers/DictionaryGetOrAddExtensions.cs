using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Get-or-add for plain dictionaries, as ConcurrentDictionary has it.
    /// </summary>
    public static class DictionaryGetOrAddExtensions
    {
        /// <summary>
        /// Gets the value under the key; when there is none, makes it with the factory, stores it
        /// and returns it.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            if (!dictionary.TryGetValue(key, out var value))
            {
                value = valueFactory(key);
                dictionary.Add(key, value);
            }

            return value;
        }
    }
}
