namespace Bellero.Utilities
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Helpers on sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>Runs action on each item of the sequence, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
