using System;
using System.Collections.Generic;

namespace Domain.Core.Common
{
    public static class TreeEnumerableExtensions
    {
        /// <summary>Each item, then the items below it as <paramref name="getChildren"/> gives them (null: none), depth first.</summary>
        public static IEnumerable<T> EnumerateSelfAndDescendants<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
        {
            foreach (var item in items)
            {
                yield return item;
                var children = getChildren(item);
                if (children == null)
                {
                    continue;
                }

                foreach (var descendant in children.EnumerateSelfAndDescendants(getChildren))
                {
                    yield return descendant;
                }
            }
        }
    }
}
