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
    }
}
