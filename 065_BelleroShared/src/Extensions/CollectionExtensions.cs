using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Helpers on untyped and typed collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>Adds each item of items to list, in order.</summary>
        public static void AddRange(this IList list, IEnumerable items)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Runs action on each item of a list. The items are copied first, so the action may change the list. Returns
        /// whether the list held any item.
        /// </summary>
        public static bool ForEach<T>(this IList<T> items, Action<T> action)
        {
            if (items == null)
            {
                return false;
            }

            var copy = new List<T>(items);
            foreach (var item in copy)
            {
                action(item);
            }

            return copy.Count > 0;
        }

        /// <summary>Removes the items that match; returns how many it removed.</summary>
        public static int RemoveAll<T>(this IList<T> items, Func<T, bool> match)
        {
            var removed = 0;
            for (var i = items.Count - 1; i >= 0; i--)
            {
                if (match(items[i]))
                {
                    items.RemoveAt(i);
                    removed++;
                }
            }

            return removed;
        }

        /// <summary>Adds each item of <paramref name="items"/> to <paramref name="collection"/>, in order.</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            if (items == null)
            {
                return;
            }

            foreach (var item in new List<T>(items))
            {
                collection.Add(item);
            }
        }
    }
}
