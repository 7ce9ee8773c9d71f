using System;
using System.Collections.Generic;

namespace Bellero.Utilities
{
    /// <summary>
    /// Extension methods for sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item of the sequence, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Adds each item of the sequence to the collection, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
