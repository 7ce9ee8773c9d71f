using System.Collections;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Deep copies of the dictionaries that models are saved to and loaded from.
    /// </summary>
    public static class DictionaryCloneExtensions
    {
        /// <summary>
        /// A copy in which every nested dictionary and list is copied too, so changing the copy at any
        /// depth leaves the source as it was. Other values are shared. Null gives null.
        /// </summary>
        public static IDictionary<string, object> DeepClone(this IDictionary<string, object> source)
        {
            if (source == null)
            {
                return null;
            }

            var copy = new Dictionary<string, object>(source.Count);
            foreach (var pair in source)
            {
                copy[pair.Key] = CloneValue(pair.Value);
            }

            return copy;
        }

        private static object CloneValue(object value)
        {
            if (value is IDictionary<string, object> dictionary)
            {
                return dictionary.DeepClone();
            }

            if (value is IList list && !(value is string) && !value.GetType().IsArray)
            {
                var copy = new List<object>(list.Count);
                foreach (var item in list)
                {
                    copy.Add(CloneValue(item));
                }

                return copy;
            }

            return value;
        }
    }
}
