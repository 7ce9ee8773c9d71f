using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.SharedInterfaces.Extensions
{
    /// <summary>
    /// Extensions methods for <see cref="IPropertyObject"/> interface.
    /// </summary>
    public static class PropertyObjectExtensions
    {
        #region Extension methods
        /// <summary>
        /// Find direct ancestors.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> Ancestors(this IPropertyObject origin)
        {
            // The public overloads are not iterators, so the null checks run at call time. The
            // Core methods they return are lazy and run only when enumerated.
            if (origin == null)
                throw new ArgumentNullException();

            // Yields the nearest parent first, then moves up to the root. The origin is not
            // included.
            return AncestorsCore(origin, false);
        }

        /// <summary>
        /// Find direct ancestors.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> Ancestors(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            // The filter only drops nodes from the output. The walk always goes on up to the root.
            return AncestorsFilterCore(origin, filter, false);
        }

        /// <summary>
        /// Find direct ancestors.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> Ancestors<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsSelectorCore(origin, selector, false);
        }

        /// <summary>
        /// Find direct ancestors.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> Ancestors<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// Returns objects containing current one and its direct ancestors.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> AncestorsAndSelf(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AncestorsCore(origin, true);
        }

        /// <summary>
        /// Returns objects containing current one and its direct ancestors.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> AncestorsAndSelf(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AncestorsFilterCore(origin, filter, true);
        }

        /// <summary>
        /// Returns objects containing current one and its direct ancestors.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> AncestorsAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsSelectorCore(origin, selector, true);
        }

        /// <summary>
        /// Returns objects containing current one and its direct ancestors.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Direct ancestor nodes.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> AncestorsAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsFilterSelectorCore(origin, filter, selector, true);
        }
        #endregion Extension methods

        #region Core methods
        /// <summary>
        /// Core working of <see cref="Ancestors"/> and <see cref="AncestorsAndSelf"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node ancestors.
        /// </param>
        /// 
        /// <returns>Ancestor nodes.</returns>
        private static IEnumerable<IPropertyObject> AncestorsCore(IPropertyObject origin, bool withSelf)
        {
            // Self comes first, so the sequence runs from the origin outward to the root.
            if (withSelf)
                yield return origin;

            // The walk ends at the first node whose Parent is null, which is the root.
            var currentNode = origin.Parent;
            while (currentNode != null)
            {
                yield return currentNode;
                currentNode = currentNode.Parent;
            }
        }

        /// <summary>
        /// Core working of <see cref="Ancestors(IPropertyObject, Func{IPropertyObject, bool})"/>
        /// and <see cref="AncestorsAndSelf(IPropertyObject, Func{IPropertyObject, bool})"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node ancestors.
        /// </param>
        /// 
        /// <returns>Ancestor nodes.</returns>
        private static IEnumerable<IPropertyObject> AncestorsFilterCore(IPropertyObject origin, Func<IPropertyObject, bool> filter, bool withSelf)
        {
            // The origin is subject to the filter like every ancestor.
            if (withSelf && filter(origin))
                yield return origin;

            var currentNode = origin.Parent;
            while (currentNode != null)
            {
                // A rejected ancestor does not stop the walk. Its own ancestors are still tested.
                if (filter(currentNode))
                    yield return currentNode;

                currentNode = currentNode.Parent;
            }
        }

        /// <summary>
        /// Core working of
        /// <see cref="Ancestors{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// and
        /// <see cref="AncestorsAndSelf{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node ancestors.
        /// </param>
        /// 
        /// <returns>Ancestor nodes.</returns>
        private static IEnumerable<T> AncestorsFilterSelectorCore<T>(IPropertyObject origin,
            Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector, bool withSelf)
        {
            // The selector runs only on nodes that pass the filter.
            if (withSelf && filter(origin))
                yield return selector(origin);

            var currentNode = origin.Parent;
            while (currentNode != null)
            {
                if (filter(currentNode))
                    yield return selector(currentNode);

                currentNode = currentNode.Parent;
            }
        }

        /// <summary>
        /// Core working of <see cref="Ancestors{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// and <see cref="AncestorsAndSelf{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node ancestors.
        /// </param>
        /// 
        /// <returns>Direct ancestor nodes.</returns>
        private static IEnumerable<T> AncestorsSelectorCore<T>(IPropertyObject origin, Func<IPropertyObject, T> selector, bool withSelf)
        {
            // The selector is applied to every node on the path, including self when requested.
            if (withSelf)
                yield return selector(origin);

            var currentNode = origin.Parent;
            while (currentNode != null)
            {
                yield return selector(currentNode);
                currentNode = currentNode.Parent;
            }
        }
        #endregion Core methods

        #region Extension methods
        /// <summary>
        /// Find child descendants.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> Descendants(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return DescendantsCore(origin, false);
        }

        /// <summary>
        /// Find child descendants.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> Descendants(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return DescendantsFilterCore(origin, filter, false);
        }

        /// <summary>
        /// Find child descendants.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> Descendants<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsSelectorCore(origin, selector, false);
        }

        /// <summary>
        /// Find child descendants.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> Descendants<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// Returns objects containing current one and its Child descendants.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> DescendantsAndSelf(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return DescendantsCore(origin, true);
        }

        /// <summary>
        /// Returns objects containing current one and its Child descendants.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> DescendantsAndSelf(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return DescendantsFilterCore(origin, filter, true);
        }

        /// <summary>
        /// Returns objects containing current one and its Child descendants.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> DescendantsAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsSelectorCore(origin, selector, true);
        }

        /// <summary>
        /// Returns objects containing current one and its Child descendants.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node descendants.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> DescendantsAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter,
            Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsFilterSelectorCore(origin, filter, selector, true);
        }
        #endregion Extension methods

        #region Core methods
        /// <summary>
        /// Core working of <see cref="Descendants"/> and <see cref="DescendantsAndSelf"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node descendants.
        /// </param>
        /// 
        /// <returns>Node descendants.</returns>
        private static IEnumerable<IPropertyObject> DescendantsCore(IPropertyObject origin, bool withSelf)
        {
            // Self is yielded before any descendant, while the loop below lists children before
            // their parents. So for origin O with children A (whose child is A1) and B,
            // DescendantsAndSelf yields O, A1, A, B.
            if (withSelf)
                yield return origin;

            // An explicit stack replaces recursion. Deep trees therefore cannot overflow the call
            // stack, and the iterator can pause at each yield.
            var stack = new RefStack(10);

            // The origin is never yielded by the loop. When the walk comes back to it with every
            // child visited, the stack is empty and both loop conditions fail.
            var c = new IndexedPropertyObject(origin, 0);
            // Keep going while a parent is waiting to be resumed, or the current node still has an
            // unvisited child.
            while (stack.Size > 0 || LessThanCount(ref c))
            {
                // Descend to the leftmost unvisited child. The parent is pushed with its Index
                // still pointing at that child, so it can resume with the next one.
                while (LessThanCount(ref c))
                {
                    stack.Push(ref c);
                    c = new IndexedPropertyObject(c.PropertyObject.PropertyObjects[c.Index], 0);
                }

                // Each node is yielded only after all of its children. The order is post-order:
                // A1, A, B in the example above.
                yield return c.PropertyObject;
                // The parent is changed inside the array, not on a copy. Because the entry is a
                // struct, incrementing a local copy would never advance it, and the same child
                // would be visited forever.
                stack.Array[--stack.Size].Index++;
                // Copy the advanced parent back into c. The next pass either descends into its
                // next child or, if it has none left, yields it.
                c = stack.Array[stack.Size];
            }
        }

        /// <summary>
        /// Core working of <see cref="Descendants(IPropertyObject, Func{IPropertyObject, bool})"/>
        /// and <see cref="DescendantsAndSelf(IPropertyObject, Func{IPropertyObject, bool})"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node descendants.
        /// </param>
        /// 
        /// <returns>Node descendants.</returns>
        private static IEnumerable<IPropertyObject> DescendantsFilterCore(IPropertyObject origin, Func<IPropertyObject, bool> filter, bool withSelf)
        {
            // The origin is tested with the same filter as the descendants. A node that fails the
            // filter is skipped, but its subtree is still walked.
            if (withSelf && filter(origin))
                yield return origin;

            var stack = new RefStack(10);

            var c = new IndexedPropertyObject(origin, 0);
            while (stack.Size > 0 || LessThanCount(ref c))
            {
                while (LessThanCount(ref c))
                {
                    stack.Push(ref c);
                    c = new IndexedPropertyObject(c.PropertyObject.PropertyObjects[c.Index], 0);
                }

                // The filter only decides what is yielded. Children of a rejected node have
                // already been visited, since the walk is post-order.
                if (filter(c.PropertyObject))
                    yield return c.PropertyObject;

                // Same in-place pop-and-advance as in DescendantsCore. The array element must be
                // changed directly because IndexedPropertyObject is a value type.
                stack.Array[--stack.Size].Index++;
                c = stack.Array[stack.Size];
            }
        }

        /// <summary>
        /// Core working of
        /// <see cref="Descendants{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// and
        /// <see cref="DescendantsAndSelf{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node descendants.
        /// </param>
        /// 
        /// <returns>Node descendants.</returns>
        private static IEnumerable<T> DescendantsFilterSelectorCore<T>(IPropertyObject origin,
            Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector, bool withSelf)
        {
            // The filter runs before the selector. The selector is never called for nodes the
            // filter rejects.
            if (withSelf && filter(origin))
                yield return selector(origin);

            var stack = new RefStack(10);

            var c = new IndexedPropertyObject(origin, 0);
            while (stack.Size > 0 || LessThanCount(ref c))
            {
                while (LessThanCount(ref c))
                {
                    stack.Push(ref c);
                    c = new IndexedPropertyObject(c.PropertyObject.PropertyObjects[c.Index], 0);
                }

                // Post-order, as in DescendantsCore. The selector sees children before their
                // parent.
                if (filter(c.PropertyObject))
                    yield return selector(c.PropertyObject);

                // Pop the parent and advance its child index in place, then resume from it.
                stack.Array[--stack.Size].Index++;
                c = stack.Array[stack.Size];
            }
        }

        /// <summary>
        /// Core working of <see cref="Descendants{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// and <see cref="DescendantsAndSelf{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node descendants.
        /// </param>
        /// 
        /// <returns>Child descendant nodes.</returns>
        private static IEnumerable<T> DescendantsSelectorCore<T>(IPropertyObject origin, Func<IPropertyObject, T> selector, bool withSelf)
        {
            // Self comes first, then descendants in post-order.
            if (withSelf)
                yield return selector(origin);

            var stack = new RefStack(10);

            var c = new IndexedPropertyObject(origin, 0);
            // Same explicit-stack post-order walk as DescendantsCore, with every yielded node
            // passed through the selector.
            while (stack.Size > 0 || LessThanCount(ref c))
            {
                while (LessThanCount(ref c))
                {
                    stack.Push(ref c);
                    c = new IndexedPropertyObject(c.PropertyObject.PropertyObjects[c.Index], 0);
                }

                yield return selector(c.PropertyObject);
                // Pop the parent and advance its child index in place, then resume from it.
                stack.Array[--stack.Size].Index++;
                c = stack.Array[stack.Size];
            }
        }

        /// <summary>
        /// Check if the <paramref name="indexedObject"/>.Index is less then
        /// count of <see cref="IPropertyObject.PropertyObjects"/>.
        /// </summary>
        /// 
        /// <param name="indexedObject">Input <see cref="IndexedPropertyObject"/> object reference.</param>
        /// <returns>True if there is a child left at the index.</returns>
        private static bool LessThanCount(ref IndexedPropertyObject indexedObject)
        {
            // A null child list counts as no children. Such a node is treated as a leaf and never
            // pushed.
            return indexedObject.PropertyObject.PropertyObjects != null &&
                indexedObject.Index < indexedObject.PropertyObject.PropertyObjects.Count;
        }
        #endregion Core methods

        #region Extension methods
        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> BeforeSelf(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return BeforeSelfCore(origin, false);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> BeforeSelf(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterCore(origin, filter, false);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> BeforeSelf<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfSelectorCore(origin, selector, false);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> BeforeSelf<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> BeforeSelfAndSelf(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return BeforeSelfCore(origin, true);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> BeforeSelfAndSelf(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterCore(origin, filter, true);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> BeforeSelfAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfSelectorCore(origin, selector, true);
        }

        /// <summary>
        /// Find siblings before.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> BeforeSelfAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterSelectorCore(origin, filter, selector, true);
        }
        #endregion Extension methods

        #region Core methods
        /// <summary>
        /// Core working of <see cref="BeforeSelf"/> and <see cref="BeforeSelfAndSelf"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node siblings.
        /// </param>
        /// 
        /// <returns>Node siblings.</returns>
        private static IEnumerable<IPropertyObject> BeforeSelfCore(IPropertyObject origin, bool withSelf)
        {
            // A node without a parent has no earlier siblings. Only self can be yielded.
            var parent = origin.Parent;
            if (parent != null)
            {
                // Siblings are yielded in list order up to the origin itself.
                foreach (var c in parent.PropertyObjects)
                {
                    // Reference identity is used rather than Equals, so an equal but distinct
                    // sibling does not end the scan. If the origin is not in its parent's list,
                    // every child is yielded.
                    if (ReferenceEquals(c, origin))
                        break;

                    yield return c;
                }
            }

            // Self is yielded after the earlier siblings, keeping document order.
            if (withSelf)
                yield return origin;
        }

        /// <summary>
        /// Core working of <see cref="BeforeSelf(IPropertyObject, Func{IPropertyObject, bool})"/>
        /// and <see cref="BeforeSelfAndSelf(IPropertyObject, Func{IPropertyObject, bool})"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node siblings.
        /// </param>
        /// 
        /// <returns>Node siblings.</returns>
        private static IEnumerable<IPropertyObject> BeforeSelfFilterCore(IPropertyObject origin, Func<IPropertyObject, bool> filter, bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null)
            {
                foreach (var c in parent.PropertyObjects)
                {
                    // The scan stops at the origin by reference, whether or not earlier siblings
                    // passed the filter.
                    if (ReferenceEquals(c, origin))
                        break;

                    if (filter(c))
                        yield return c;
                }
            }

            // Self is yielded last, and only if it passes the filter.
            if (withSelf && filter(origin))
                yield return origin;
        }

        /// <summary>
        /// Core working of
        /// <see cref="BeforeSelf{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// and
        /// <see cref="BeforeSelfAndSelf{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node siblings.
        /// </param>
        /// 
        /// <returns>Node siblings.</returns>
        private static IEnumerable<T> BeforeSelfFilterSelectorCore<T>(IPropertyObject origin,
            Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector, bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null)
            {
                foreach (var c in parent.PropertyObjects)
                {
                    // The scan stops at the origin by reference.
                    if (ReferenceEquals(c, origin))
                        break;

                    if (filter(c))
                        yield return selector(c);
                }
            }

            // Self is yielded last, and only if it passes the filter.
            if (withSelf && filter(origin))
                yield return selector(origin);
        }

        /// <summary>
        /// Core working of <see cref="BeforeSelf{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// and <see cref="BeforeSelfAndSelf{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node siblings.
        /// </param>
        /// 
        /// <returns>Node siblings.</returns>
        private static IEnumerable<T> BeforeSelfSelectorCore<T>(IPropertyObject origin, Func<IPropertyObject, T> selector, bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null)
            {
                foreach (var c in parent.PropertyObjects)
                {
                    // The scan stops at the origin by reference.
                    if (ReferenceEquals(c, origin))
                        break;

                    yield return selector(c);
                }
            }

            if (withSelf)
                yield return selector(origin);
        }
        #endregion Core methods

        #region Extension methods
        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> AfterSelf(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AfterSelfCore(origin, false);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> AfterSelf(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AfterSelfFilterCore(origin, filter, false);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> AfterSelf<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfSelectorCore(origin, selector, false);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> AfterSelf<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when <paramref name="origin"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> AfterSelfAndSelf(this IPropertyObject origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AfterSelfCore(origin, true);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="filter"/> is null.
        /// </exception>
        public static IEnumerable<IPropertyObject> AfterSelfAndSelf(this IPropertyObject origin, Func<IPropertyObject, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AfterSelfFilterCore(origin, filter, true);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when either <paramref name="origin"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> AfterSelfAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfSelectorCore(origin, selector, true);
        }

        /// <summary>
        /// Find siblings after.
        /// </summary>
        /// 
        /// <typeparam name="T">Selector result type.</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <returns>Node siblings.</returns>
        /// 
        /// <exception cref="ArgumentNullException">
        /// is thrown when<paramref name="origin"/>, <paramref name="filter"/> or <paramref name="selector"/> is null.
        /// </exception>
        public static IEnumerable<T> AfterSelfAndSelf<T>(this IPropertyObject origin, Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfFilterSelectorCore(origin, filter, selector, true);
        }
        #endregion Extension methods

        #region Core methods
        /// <summary>
        /// Core working of <see cref="AfterSelf"/> and <see cref="AfterSelfAndSelf"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node after siblings.
        /// </param>
        /// 
        /// <returns>Node siblings after current one.</returns>
        private static IEnumerable<IPropertyObject> AfterSelfCore(IPropertyObject origin, bool withSelf)
        {
            // Self is yielded before the later siblings, keeping document order.
            if (withSelf)
                yield return origin;

            var parent = origin.Parent;
            // A root node has no siblings, so only self can be produced.
            if (parent == null)
            {
                yield break;
            }

            // IndexOf finds the origin's own position. If the origin is not found, IndexOf gives
            // -1, the start becomes 0, and all children are yielded.
            var index = parent.PropertyObjects.IndexOf(origin) + 1;
            // The count is read once, before the loop starts.
            var count = parent.PropertyObjects.Count;

            for (; index < count; index++)
            {
                var c = parent.PropertyObjects[index];
                yield return c;
            }
        }

        /// <summary>
        /// Core working of <see cref="AfterSelf(IPropertyObject, Func{IPropertyObject, bool})"/>
        /// and <see cref="AfterSelfAndSelf(IPropertyObject, Func{IPropertyObject, bool})"/> methods.
        /// </summary>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node after siblings.
        /// </param>
        /// 
        /// <returns>Node siblings after current one.</returns>
        private static IEnumerable<IPropertyObject> AfterSelfFilterCore(IPropertyObject origin, Func<IPropertyObject, bool> filter, bool withSelf)
        {
            // Self is tested with the filter before the later siblings are scanned.
            if (withSelf && filter(origin))
                yield return origin;

            var parent = origin.Parent;
            if (parent == null)
            {
                yield break;
            }

            // The scan starts right after the origin's position. A position of -1 for a missing
            // origin makes it start at 0.
            var index = parent.PropertyObjects.IndexOf(origin) + 1;
            var count = parent.PropertyObjects.Count;

            for (; index < count; index++)
            {
                var c = parent.PropertyObjects[index];

                if (filter(c))
                    yield return c;
            }
        }

        /// <summary>
        /// Core working of
        /// <see cref="AfterSelf{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// and
        /// <see cref="AfterSelfAndSelf{T}(IPropertyObject, Func{IPropertyObject, bool}, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="filter">Filter function.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node after siblings.
        /// </param>
        /// 
        /// <returns>Node siblings after current one.</returns>
        private static IEnumerable<T> AfterSelfFilterSelectorCore<T>(IPropertyObject origin,
            Func<IPropertyObject, bool> filter, Func<IPropertyObject, T> selector, bool withSelf)
        {
            // Self is yielded first, and only if it passes the filter.
            if (withSelf && filter(origin))
                yield return selector(origin);

            var parent = origin.Parent;
            if (parent == null)
            {
                yield break;
            }

            // The scan starts right after the origin's position. A position of -1 for a missing
            // origin makes it start at 0.
            var index = parent.PropertyObjects.IndexOf(origin) + 1;
            var count = parent.PropertyObjects.Count;

            for (; index < count; index++)
            {
                var c = parent.PropertyObjects[index];

                if (filter(c))
                    yield return selector(c);
            }
        }

        /// <summary>
        /// Core working of <see cref="AfterSelf{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// and <see cref="AfterSelfAndSelf{T}(IPropertyObject, Func{IPropertyObject, T})"/>
        /// methods.
        /// </summary>
        /// 
        /// <typeparam name="T">Type of the result..</typeparam>
        /// 
        /// <param name="origin">Origin node.</param>
        /// <param name="selector">Transform function.</param>
        /// <param name="withSelf">
        /// If set to true operates also with current node.
        /// Otherwise works with current node after siblings.
        /// </param>
        /// 
        /// <returns>Node siblings after current one.</returns>
        private static IEnumerable<T> AfterSelfSelectorCore<T>(IPropertyObject origin, Func<IPropertyObject, T> selector, bool withSelf)
        {
            // Self is yielded first, passed through the selector.
            if (withSelf)
                yield return selector(origin);

            var parent = origin.Parent;
            if (parent == null)
            {
                yield break;
            }

            // The scan starts right after the origin's position. A position of -1 for a missing
            // origin makes it start at 0.
            var index = parent.PropertyObjects.IndexOf(origin) + 1;
            var count = parent.PropertyObjects.Count;

            for (; index < count; index++)
            {
                var c = parent.PropertyObjects[index];
                yield return selector(c);
            }
        }
        #endregion Core methods

        #region Find

        // Tuple of index and PropertyObject. Index is the next child index to visit.
        private struct IndexedPropertyObject
        {
            /// <summary>
            /// Index of the next child to visit. When it equals the child count, every child of
            /// this node has already been listed.
            /// </summary>
            public int Index;
            public IPropertyObject PropertyObject;

            public IndexedPropertyObject(IPropertyObject propertyObject, int index)
            {
                PropertyObject = propertyObject;
                Index = index;
            }
        }

        /// <summary>
        /// Growable stack of path entries from the origin down to the current node. Array and Size
        /// are public fields so the traversal can change an entry's Index in place. Popping is done
        /// by the caller, who decrements Size.
        /// </summary>
        private sealed class RefStack
        {
            public IndexedPropertyObject[] Array;
            public int Size;

            public RefStack(int initialDepth)
            {
                // The starting capacity is how deep a path can go before the first resize. Push
                // doubles it as needed, for example 10, then 20, then 40.
                Array = new IndexedPropertyObject[initialDepth];
            }

            public void Push(ref IndexedPropertyObject refObj)
            {
                // The array is full exactly when Size equals its length. Doubling keeps the total
                // cost of pushing linear in the tree depth.
                if (Size == Array.Length)
                {
                    // resize the array if necessary
                    System.Array.Resize(ref Array, Array.Length * 2);
                }

                // add an object to the stack
                Array[Size++] = refObj;
            }
        }

        /// <summary>
        /// Finds a property.
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>Found property or null.</returns>
        public static IProperty? FindProperty(this IPropertyObject propertyObject, string propertyName)
        {
            // For example, "a.b[2].c" becomes "a", "b", 2, "c". Names are strings and list indexes
            // are ints.
            var path = propertyName.SplitProperty();

            // The first path element is always looked up by name among the object's own
            // properties. A lookup that finds no property, or a property whose value is null,
            // gives null.
            IProperty? currentProperty = propertyObject.Properties.FirstOrDefault(x => x.Name == (string)path.FirstOrDefault()!);
            IPropertyValue? currentValue = currentProperty?.Value;

            if (currentValue == null)
            {
                return null;
            }

            // Each further element is either a child name, looked up in the current value's
            // Children, or an index into a list value.
            foreach (var o in path.Skip(1))
            {
                if (o is string propName)
                {
                    // A name cannot be applied directly to a list. The list must be indexed first,
                    // as in "b[2].c", or the result is null.
                    if (currentValue is IListProperty)
                    {
                        return null;
                    }

                    IProperty? property = currentValue?.Children.FirstOrDefault(x => x.Name == propName);

                    if (property == null)
                    {
                        return null;
                    }

                    currentProperty = property;
                    currentValue = property.Value;
                }
                else
                {
                    // Every non-string element came from SplitProperty as an int, so this cast
                    // relies on the path having been produced there.
                    int propIndex = (int)o;
                    IListProperty? listPropValue = currentValue as IListProperty;
                    // An index lookup that gives null ends the search with null, just like a
                    // non-list value.
                    var propertyCollectionValue = currentValue is IListProperty listProperty ? listProperty[propIndex] : null;

                    if (listPropValue == null || propertyCollectionValue == null)
                    {
                        return null;
                    }

                    // After indexing, the current property becomes the Parent of its first child,
                    // and the value becomes the selected list element. First throws if the
                    // property has no children.
                    currentProperty = currentProperty!.Children.First().Parent;
                    currentValue = propertyCollectionValue;
                }
            }

            // What is returned is the property reached by the last path element, not its value.
            return currentProperty;
        }

        /// <summary>
        /// Returns a model <see cref="IPropertyObject"/> of root node.
        /// </summary>
        /// <param name="obj"><see cref="IPropertyObject"/> Input Node.</param>
        /// <returns><see cref="IPropertyObject"/> root node.</returns>
        public static IPropertyObject GetRootNode(this IPropertyObject obj)
        {
            // Recursion depth equals the node's depth, because each call moves one step up. A node
            // without a parent is its own root.
            if (obj.Parent != null)
                return obj.Parent.GetRootNode();
            else
                return obj;
        }


        /// <summary>
        /// Split property by '.' or '[n]'
        /// </summary>
        /// <param name="propertyName">Input property name</param>
        /// <returns>Splitted</returns>
        public static IEnumerable<object> SplitProperty(this string propertyName)
        {
            // The name is split on dots first. An empty part, such as one from "a..b" or a
            // trailing dot, is kept as an empty name.
            var splittedPropertyNames = propertyName.Split('.');
            var arrPath = new List<object>();

            foreach (var item in splittedPropertyNames)
            {
                // Only bracketed runs of digits count as indexes. A segment such as "b[x]" is kept
                // whole as a plain name.
                var regex = new Regex(@"\[\d+\]");

                if (regex.Matches(item).Count > 0)
                {
                    // The name is the text before the first '['. "b[2][3]" gives "b", then 2, then
                    // 3, and "[2]" alone gives an empty name followed by 2.
                    var index = item.IndexOf('[');

                    arrPath.Add(item.Substring(0, index));

                    foreach (var match in regex.Matches(item))
                    {
                        // An index whose digits do not fit in an int fails TryParse and is dropped
                        // without notice, so the path ends up shorter.
                        if (int.TryParse(match.ToString().Trim("[]".ToCharArray()), out int matchInt))
                            arrPath.Add(matchInt);
                    }
                }
                else
                {
                    arrPath.Add(item);
                }
            }

            // Elements are strings or ints in path order. FindProperty relies on that to tell
            // names from indexes.
            return arrPath;
        }
        #endregion Find
    }
}
