/*
 * Groups values by key, each key owning a list that Add creates on its first value, so a key
 * exists only once it holds a value. Reads come through the read-only dictionary view: the indexer
 * gives an empty collection for a missing key, while TryGetValue reports false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.Common
{
    /// <summary>A dictionary that holds several values under one key; a key without values gives none.</summary>
    public class MultiValueDictionary<TKey, TValue> : IReadOnlyDictionary<TKey, IReadOnlyCollection<TValue>>
    {
        private readonly Dictionary<TKey, List<TValue>> _values = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// Returns the stored list itself, so later Adds under the key show through it; a missing
        /// key gets a fresh empty array and is not added.
        /// </summary>
        public IReadOnlyCollection<TValue> this[TKey key] => _values.TryGetValue(key, out var values) ? values : new TValue[0];

        /// <summary>
        /// Counts keys, not values: three values under one key give 1.
        /// </summary>
        public int Count => _values.Count;

        public IEnumerable<TKey> Keys => _values.Keys;

        public IEnumerable<IReadOnlyCollection<TValue>> Values => _values.Values;

        public void Add(TKey key, TValue value)
        {
            if (!_values.TryGetValue(key, out var values))
            {
                _values[key] = values = new List<TValue>();
            }

            values.Add(value);
        }

        public void AddRange(TKey key, IEnumerable<TValue> values)
        {
            foreach (var value in values)
            {
                Add(key, value);
            }
        }

        public bool ContainsKey(TKey key) => _values.ContainsKey(key);

        public bool TryGetValue(TKey key, out IReadOnlyCollection<TValue> value)
        {
            var found = _values.TryGetValue(key, out var values);
            // On a miss this is null, unlike the indexer's empty collection.
            value = values;
            return found;
        }

        public IEnumerator<KeyValuePair<TKey, IReadOnlyCollection<TValue>>> GetEnumerator() =>
            _values.Select(pair => new KeyValuePair<TKey, IReadOnlyCollection<TValue>>(pair.Key, pair.Value)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
