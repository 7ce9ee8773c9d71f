using System;
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Walks of trees whose nodes name their own children (properties, universe items, nodes).
    /// </summary>
    public static class TreeExtensions
    {
        /// <summary>
        /// All nodes below the node (not the node itself), each node before its children.
        /// </summary>
        public static IEnumerable<T> Descendants<T>(this T origin, Func<T, IEnumerable<T>> children)
        {
            var first = true;
            foreach (var node in origin.DescendantsAndSelf(children))
            {
                if (!first)
                {
                    yield return node;
                }

                first = false;
            }
        }

        /// <summary>
        /// The node and all nodes below it, each node before its children, children in their order.
        /// A null node gives nothing; null children lists and null children are skipped.
        /// </summary>
        public static IEnumerable<T> DescendantsAndSelf<T>(this T origin, Func<T, IEnumerable<T>> children)
        {
            if (origin == null)
            {
                yield break;
            }

            var stack = new Stack<T>();
            stack.Push(origin);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                yield return node;
                var below = children(node);
                if (below == null)
                {
                    continue;
                }

                var nodesBelow = new List<T>(below);
                for (var i = nodesBelow.Count - 1; i >= 0; i--)
                {
                    if (nodesBelow[i] != null)
                    {
                        stack.Push(nodesBelow[i]);
                    }
                }
            }
        }
    }
}
