using System.Collections.Generic;

namespace Bellero.Shared.Helpers
{
    /// <summary>A dictionary that holds several values under one key; a key without values gives none.</summary>
    public class MultiValueDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> _values = new Dictionary<TKey, List<TValue>>();

        public IReadOnlyCollection<TValue> this[TKey key] => _values.TryGetValue(key, out var values) ? values : (IReadOnlyCollection<TValue>)new TValue[0];

        public void Add(TKey key, TValue value)
        {
            if (!_values.TryGetValue(key, out var values))
            {
                _values[key] = values = new List<TValue>();
            }

            values.Add(value);
        }
    }
}
