using System;
using System.Collections.Generic;

namespace Bellero.Shared.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>The value of <paramref name="key"/>; <paramref name="defaultValue"/> when the dictionary has none.</summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            return dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>The key and the value of a dictionary entry, as <c>foreach (var (key, value) in dictionary)</c> takes them.</summary>
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
