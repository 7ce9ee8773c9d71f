using System;
using System.Collections.Generic;

namespace Bellero.Shared.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on each item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>The items, or no items for null.</summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items) => items ?? new T[0];

        /// <summary>Each item followed by its descendants (depth first) as <paramref name="getChildren"/> gives them.</summary>
        public static IEnumerable<T> EnumerateHierarchy<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
        {
            foreach (var item in items)
            {
                yield return item;
                foreach (var descendant in (getChildren(item) ?? Array.Empty<T>()).EnumerateHierarchy(getChildren))
                {
                    yield return descendant;
                }
            }
        }

        public static HashSet<T> ToHashedSet<T>(this IEnumerable<T> items) => new HashSet<T>(items);

        /// <summary>The items in a list made with room for <paramref name="capacity"/> of them.</summary>
        public static List<T> ToList<T>(this IEnumerable<T> items, int capacity)
        {
            var list = new List<T>(capacity);
            list.AddRange(items);
            return list;
        }

        /// <summary>Runs the asynchronous action on each item in order, each finished before the next starts.</summary>
        public static async System.Threading.Tasks.Task ForEachAsync<T>(this IEnumerable<T> items, Func<T, System.Threading.Tasks.Task> action)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                await action(item).ConfigureAwait(true);
            }
        }

        /// <summary>The position of the first item that matches; -1 when none does.</summary>
        public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (match(item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>The items followed by <paramref name="item"/>.</summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> items, T item) => System.Linq.Enumerable.Concat(items, new[] { item });
    }
}
