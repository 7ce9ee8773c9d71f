namespace Bellero.DomainLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A comparer made from a comparison, for sorting a list by the same rule that
    /// <see cref="SortedListSearch.BinarySearchBy{T, TKey}"/> searches it with.
    /// </summary>
    internal sealed class GenericComparer<T> : IComparer<T>
    {
        private readonly Comparison<T> comparison;

        public GenericComparer(Comparison<T> comparison)
        {
            this.comparison = comparison;
        }

        public int Compare(T x, T y) => this.comparison(x, y);
    }

    internal static class SortedListSearch
    {
        /// <summary>
        /// Binary search of a list sorted by the key: the index of an item whose key compares
        /// equal, or the bitwise complement of the index where it would stand (as List.BinarySearch).
        /// </summary>
        public static int BinarySearchBy<T, TKey>(this IList<T> list, Func<T, TKey> keySelector, TKey key, Func<TKey, TKey, int> compare)
        {
            int low = 0, high = list.Count - 1;
            while (low <= high)
            {
                int middle = low + ((high - low) >> 1);
                int order = compare(keySelector(list[middle]), key);
                if (order == 0)
                {
                    return middle;
                }

                if (order < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }

            return ~low;
        }
    }
}
