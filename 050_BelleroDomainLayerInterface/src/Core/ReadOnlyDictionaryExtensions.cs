using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Copies of the read-only dictionaries that binding sources expose (IBindingSource.SourceValue).
    /// </summary>
    public static class ReadOnlyDictionaryExtensions
    {
        /// <summary>
        /// A new dictionary holding the same entries, which the caller may change without touching
        /// the source. Null gives null.
        /// </summary>
        public static Dictionary<string, object> ToDictionary(this IReadOnlyDictionary<string, object> source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new Dictionary<string, object>();
            foreach (var pair in source)
            {
                copy[pair.Key] = pair.Value;
            }

            return copy;
        }

        /// <summary>
        /// A read-only view of the dictionary, as a binding source keeps its source value. Null gives null.
        /// </summary>
        public static IReadOnlyDictionary<string, object> ToReadOnlyDictionary(this IDictionary<string, object> source)
        {
            return source == null ? null : new ReadOnlyDictionary<string, object>(source);
        }
    }
}
