using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Domain.Core.Scripting
{
    /// <summary>The properties that a block's definition gives it (<see cref="ScriptBlockDefinition.Properties"/>), in their order, with their values.</summary>
    public class ScriptBlockPropertyCollection : IReadOnlyCollection<IProperty>
    {
        private readonly ScriptBlock _block;
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, (string Type, object Value)> _values = new Dictionary<string, (string, object)>();

        public ScriptBlockPropertyCollection(ScriptBlock block)
        {
            _block = block;
        }

        public int Count => _names.Count;

        /// <summary>Gives the block the property <paramref name="name"/> of the type <paramref name="type"/>, holding <paramref name="value"/>.</summary>
        public void Add(string name, string type, object value)
        {
            if (!_values.ContainsKey(name))
            {
                _names.Add(name);
            }

            _values[name] = (type, value);
        }

        public bool TryGetValue(string name, out object value)
        {
            var found = _values.TryGetValue(name, out var entry);
            value = entry.Value;
            return found;
        }

        public bool TrySetValue(string name, object value)
        {
            if (!_values.TryGetValue(name, out var entry))
            {
                return false;
            }

            _values[name] = (entry.Type, value);
            return true;
        }

        /// <summary>The property <paramref name="name"/>, its value read when asked for; null when the block has no such property.</summary>
        public IProperty TryGetProperty(string name) =>
            _values.TryGetValue(name, out var entry)
                ? new SingleValueProperty(name, entry.Type, () => TryGetValue(name, out var value) ? value : null) { FullName = name, ParentPropertyObject = _block }
                : null;

        public IEnumerator<IProperty> GetEnumerator() => _names.Select(TryGetProperty).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
