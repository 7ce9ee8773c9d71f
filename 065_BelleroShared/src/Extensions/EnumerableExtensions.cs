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
    }
}
