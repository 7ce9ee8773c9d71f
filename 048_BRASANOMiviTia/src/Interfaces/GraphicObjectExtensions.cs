/*
 * Walks the tree of graphic view models formed by each node's Parent link and its
 * GraphicObjectViewModels child list. It offers four directions: ancestors, descendants, earlier
 * siblings and later siblings, each with an AndSelf form. Every public overload checks its
 * arguments and hands off to a private iterator Core method, so null arguments fail at the call
 * while the walk stays lazy and reads the tree only as the caller enumerates. Each direction has
 * four Core variants (plain, filter, selector, filter then selector) that differ only in whether
 * they test and project each node. Descendants are walked with an explicit stack of (node, child
 * index) pairs instead of recursion.
 */
using System;
using System.Collections.Generic;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.ViewModels;

namespace BRASANO.MiviTia.Interfaces
{
    /// <summary>
    /// Defines extension methods for <see cref="IGraphicObjectViewModel"/> derived class instances.
    /// </summary>
    public static class GraphicObjectExtensions
    {
        /// <summary>
        /// Starting capacity of each RefStack array. One slot is used per nesting level below the
        /// origin, and Push doubles the array when it fills, so 10 levels fit before the first
        /// resize to 20.
        /// </summary>
        private const int InitialDepth = 10;

        #region Methods

        #region Ancestors

        /// <summary>
        /// The null check sits here rather than in AncestorsCore because an iterator body does not
        /// run until the first MoveNext; this split makes ArgumentNullException, thrown without a
        /// parameter name, surface at the call. Ancestors come nearest first: parent, then
        /// grandparent, up to the root, without origin.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> Ancestors(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AncestorsCore(origin, false);
        }
        
        /// <summary>
        /// Yields only the ancestors for which filter returns true, keeping the nearest-first
        /// order.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> Ancestors(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AncestorsFilterCore(origin, filter, false);
        }
        
        /// <summary>
        /// Projects every ancestor through selector in nearest-first order; selector runs lazily,
        /// once per node as the sequence is enumerated.
        /// </summary>
        public static IEnumerable<T> Ancestors<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsSelectorCore(origin, selector, false);
        }

        /// <summary>
        /// filter runs first, and selector is called only on ancestors that pass it.
        /// </summary>
        public static IEnumerable<T> Ancestors<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsFilterSelectorCore(origin, filter, selector, false);
        }
        
        /// <summary>
        /// Same chain as Ancestors, but origin itself is yielded first, before its parent.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> AncestorsAndSelf(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AncestorsCore(origin, true);
        }
        
        /// <summary>
        /// The filter is applied to origin as well, so origin is left out when it fails.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> AncestorsAndSelf(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AncestorsFilterCore(origin, filter, true);
        }

        public static IEnumerable<T> AncestorsAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsSelectorCore(origin, selector, true);
        }
        
        public static IEnumerable<T> AncestorsAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AncestorsFilterSelectorCore(origin, filter, selector, true);
        }

        /// <summary>
        /// Follows Parent links until one is null. For a chain where C's parent is B and B's parent
        /// is A, which has no parent, starting at C yields B, A, or C, B, A when withSelf is true.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> AncestorsCore(
            IGraphicObjectViewModel origin,
            bool withSelf)
        {
            if (withSelf)
                yield return origin;
            
            for (var parentObject = origin.Parent; parentObject != null; parentObject = parentObject.Parent)
                yield return parentObject;
        }

        /// <summary>
        /// Same walk as AncestorsCore with each node, origin included, tested before it is yielded.
        /// A failing node is skipped, but the climb continues past it.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> AncestorsFilterCore(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            bool withSelf)
        {
            if (withSelf)
            {
                if (filter(origin))
                    yield return origin;
            }

            for (var parentObject = origin.Parent;
                 parentObject != null;
                 parentObject = parentObject.Parent)
            {
                if (filter(parentObject))
                    yield return parentObject;
            }
        }
        
        /// <summary>
        /// Tests each node with filter and projects only the nodes that pass, in the same
        /// nearest-first order.
        /// </summary>
        private static IEnumerable<T> AncestorsFilterSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            if (withSelf)
            {
                if (filter(origin))
                    yield return selector(origin);
            }

            for (var parentObject = origin.Parent;
                 parentObject != null;
                 parentObject = parentObject.Parent)
            {
                if (filter(parentObject))
                    yield return selector(parentObject);
            }
        }
        
        /// <summary>
        /// Projects every node of the chain; no node is skipped.
        /// </summary>
        private static IEnumerable<T> AncestorsSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            if (withSelf)
                yield return selector(origin);
            
            for (var parentObject = origin.Parent; parentObject != null; parentObject = parentObject.Parent)
                yield return selector(parentObject);
        }

        #endregion

        #region Descendants
        
        /// <summary>
        /// Yields every node below origin, origin excluded, in post-order: each node's children and
        /// their subtrees, left to right, come before the node itself.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> Descendants(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return DescendantsCore(origin, false);
        }

        /// <summary>
        /// filter does not prune the walk: the children of a node that fails are still visited and
        /// may be yielded.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> Descendants(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return DescendantsFilterCore(origin, filter, false);
        }
        
        public static IEnumerable<T> Descendants<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsSelectorCore(origin, selector, false);
        }
        
        public static IEnumerable<T> Descendants<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// origin is yielded first, ahead of the post-order walk of its subtree, not last as a pure
        /// post-order would place it.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> DescendantsAndSelf(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return DescendantsCore(origin, true);
        }

        public static IEnumerable<IGraphicObjectViewModel> DescendantsAndSelf(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return DescendantsFilterCore(origin, filter, true);
        }
        
        public static IEnumerable<T> DescendantsAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsSelectorCore(origin, selector, true);
        }

        public static IEnumerable<T> DescendantsAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return DescendantsFilterSelectorCore(origin, filter, selector, true);
        }

        /// <summary>
        /// Iterative post-order walk. Example: A has children B and C, and B has child D. The stack
        /// grows to [A0] then [A0 B0], D has no children and is yielded; popping bumps B to index
        /// 1, B has no more children and is yielded; popping bumps A to 1, which descends into C,
        /// and C is yielded; popping leaves A at 2 with an empty stack, so the loop ends, giving D,
        /// B, C.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> DescendantsCore(
            IGraphicObjectViewModel origin,
            bool withSelf)
        {
            if (withSelf)
                yield return origin;
            
            // Entries record, for each node on the path from origin down to current, which child
            // index to descend into next.
            var stack = new RefStack(InitialDepth);
            var current = new IndexedGraphicObject(origin, 0);
            // Continue while there is a saved parent to return to or current still has an
            // unvisited child. An origin with no children, or with a null child list, ends here at
            // once with nothing yielded. The loop only returns to origin with an empty stack, so
            // the walk itself never yields origin.
            while (stack.Size > 0 || LessThanCount(ref current))
            {
                // Descend to the deepest unvisited node, saving each parent together with the
                // index of the child being entered.
                while (LessThanCount(ref current))
                {
                    stack.Push(ref current);
                    current = new IndexedGraphicObject(current.GraphicObject.GraphicObjectViewModels[current.Index], 0);
                }
                // current has no unvisited children left, so its whole subtree has been yielded
                // and it can be yielded itself.
                yield return current.GraphicObject;
                // Pop the parent and advance its child index in place. This works because Array is
                // a raw array of structs whose elements are variables; a copied struct would lose
                // the increment. The stack is never empty here, since reaching this point means
                // either Size was positive or the inner loop pushed at least once.
                stack.Array[--stack.Size].Index++;
                // Resume from the parent at its next child index; the popped slot still holds the
                // updated entry.
                current = stack.Array[stack.Size];
            }
        }
        
        /// <summary>
        /// A node that fails filter is skipped, yet its subtree is still walked, so its descendants
        /// can be yielded.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> DescendantsFilterCore(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            bool withSelf)
        {
            if (withSelf)
            {
                if (filter(origin))
                    yield return origin;
            }
            
            var stack = new RefStack(InitialDepth);
            var current = new IndexedGraphicObject(origin, 0);
            while (stack.Size > 0 || LessThanCount(ref current))
            {
                while (LessThanCount(ref current))
                {
                    stack.Push(ref current);
                    current = new IndexedGraphicObject(current.GraphicObject.GraphicObjectViewModels[current.Index], 0);
                }

                // Only the yield is filtered; the pop and the index advance below run for every
                // node so the walk stays in step.
                if (filter(current.GraphicObject))
                    yield return current.GraphicObject;

                stack.Array[--stack.Size].Index++;
                current = stack.Array[stack.Size];
            }
        }
        
        /// <summary>
        /// Same post-order walk as DescendantsCore; selector runs only on nodes that pass filter.
        /// </summary>
        private static IEnumerable<T> DescendantsFilterSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            if (withSelf)
            {
                if (filter(origin))
                    yield return selector(origin);
            }
            
            var stack = new RefStack(InitialDepth);
            var current = new IndexedGraphicObject(origin, 0);
            while (stack.Size > 0 || LessThanCount(ref current))
            {
                while (LessThanCount(ref current))
                {
                    stack.Push(ref current);
                    current = new IndexedGraphicObject(current.GraphicObject.GraphicObjectViewModels[current.Index], 0);
                }
                
                if (filter(current.GraphicObject))
                    yield return selector(current.GraphicObject);
                
                stack.Array[--stack.Size].Index++;
                current = stack.Array[stack.Size];
            }
        }

        /// <summary>
        /// Same post-order walk as DescendantsCore, with every node passed through selector, origin
        /// included when withSelf is true.
        /// </summary>
        private static IEnumerable<T> DescendantsSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            if (withSelf)
                yield return selector(origin);
            
            var stack = new RefStack(InitialDepth);
            var current = new IndexedGraphicObject(origin, 0);
            while (stack.Size > 0 || LessThanCount(ref current))
            {
                while (LessThanCount(ref current))
                {
                    stack.Push(ref current);
                    current = new IndexedGraphicObject(current.GraphicObject.GraphicObjectViewModels[current.Index], 0);
                }
                
                yield return selector(current.GraphicObject);
                
                stack.Array[--stack.Size].Index++;
                current = stack.Array[stack.Size];
            }
        }

        /// <summary>
        /// One frame of the descendant walk: a node and the index of its next child to visit,
        /// starting at 0.
        /// </summary>
        private struct IndexedGraphicObject
        {
            public IGraphicObjectViewModel GraphicObject;
            public int Index;

            public IndexedGraphicObject(IGraphicObjectViewModel graphicObject, int index)
            {
                GraphicObject = graphicObject;
                Index = index;
            }
        }
        
        /// <summary>
        /// Growable stack that exposes its backing array and Size directly so callers can change a
        /// stored entry's Index in place; Size counts the entries in use.
        /// </summary>
        private sealed class RefStack
        {
            public IndexedGraphicObject[] Array;
            public int Size;
            
            public RefStack(int initialDepth)
            {
                Array = new IndexedGraphicObject[initialDepth];
            }
            
            public void Push(ref IndexedGraphicObject refObj)
            {
                // Doubles capacity when full, for example 10 to 20 to 40, keeping existing entries
                // in order.
                if (Size == Array.Length)
                    System.Array.Resize(ref Array, Array.Length * 2);
                Array[Size++] = refObj;
            }
        }

        /// <summary>
        /// True when the node still has a child at Index to visit; a null child list counts as no
        /// children, which makes the node a leaf.
        /// </summary>
        private static bool LessThanCount(ref IndexedGraphicObject indexedObject)
        {
            return indexedObject.GraphicObject.GraphicObjectViewModels != null &&
                   indexedObject.Index < indexedObject.GraphicObject.GraphicObjectViewModels.Count;
        }
        
        #endregion

        #region BeforeSelf

        /// <summary>
        /// Yields origin's earlier siblings in the parent's list order, first child first. A node
        /// without a parent has no siblings.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> BeforeSelf(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return BeforeSelfCore(origin, false);
        }

        public static IEnumerable<IGraphicObjectViewModel> BeforeSelf(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterCore(origin, filter, false);
        }

        public static IEnumerable<T> BeforeSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfSelectorCore(origin, selector, false);
        }
        
        public static IEnumerable<T> BeforeSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// origin comes last, after its earlier siblings, unlike the AndSelf forms of Ancestors and
        /// Descendants, where it comes first.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> BeforeSelfAndSelf(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return BeforeSelfCore(origin, true);
        }

        public static IEnumerable<IGraphicObjectViewModel> BeforeSelfAndSelf(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterCore(origin, filter, true);
        }

        public static IEnumerable<T> BeforeSelfAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfSelectorCore(origin, selector, true);
        }

        public static IEnumerable<T> BeforeSelfAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return BeforeSelfFilterSelectorCore(origin, filter, selector, true);
        }

        /// <summary>
        /// Scans the parent's children from the start and stops at origin. For siblings [X, Y, O,
        /// Z], starting at O yields X, Y, then O if withSelf is true.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> BeforeSelfCore(
            IGraphicObjectViewModel origin,
            bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null) {
                foreach (var sibling in parent.GraphicObjectViewModels) {
                    // Matching is by reference, not Equals, so an equal but distinct sibling is
                    // still yielded. If origin is not in the list, the loop never breaks and every
                    // sibling is yielded.
                    if (ReferenceEquals(sibling, origin))
                        break;
                    
                    yield return sibling;
                }
            }
            
            // origin is yielded here even when it has no parent.
            if (withSelf)
                yield return origin;
        }
        
        /// <summary>
        /// filter is applied to each earlier sibling and, when withSelf is true, to origin.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> BeforeSelfFilterCore(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null) {
                foreach (var sibling in parent.GraphicObjectViewModels)
                {
                    if (ReferenceEquals(sibling, origin))
                        break;
                    if (filter(sibling))
                        yield return sibling;
                }
            }

            if (withSelf)
            {
                if (filter(origin))
                    yield return origin;
            }
        }

        /// <summary>
        /// Same scan as BeforeSelfCore; selector runs only on nodes that pass filter.
        /// </summary>
        private static IEnumerable<T> BeforeSelfFilterSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null) {
                foreach (var sibling in parent.GraphicObjectViewModels) {
                    if (ReferenceEquals(sibling, origin))
                        break;
                    if (filter(sibling))
                        yield return selector(sibling);
                }
            }

            if (withSelf)
            {
                if (filter(origin))
                    yield return selector(origin);
            }
        }
        
        private static IEnumerable<T> BeforeSelfSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            var parent = origin.Parent;
            if (parent != null) {
                foreach (var sibling in parent.GraphicObjectViewModels) {
                    if (ReferenceEquals(sibling, origin))
                        break;
                    
                    yield return selector(sibling);
                }
            }
            
            if (withSelf)
                yield return selector(origin);
        }

        #endregion

        #region AfterSelf

        /// <summary>
        /// Yields origin's later siblings in list order. A node without a parent has none.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> AfterSelf(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AfterSelfCore(origin, false);
        }

        public static IEnumerable<IGraphicObjectViewModel> AfterSelf(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AfterSelfFilterCore(origin, filter, false);
        }

        public static IEnumerable<T> AfterSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfSelectorCore(origin, selector, false);
        }
        
        public static IEnumerable<T> AfterSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfFilterSelectorCore(origin, filter, selector, false);
        }

        /// <summary>
        /// origin comes first here, before its later siblings.
        /// </summary>
        public static IEnumerable<IGraphicObjectViewModel> AfterSelfAndSelf(
            this IGraphicObjectViewModel origin)
        {
            if (origin == null)
                throw new ArgumentNullException();

            return AfterSelfCore(origin, true);
        }

        public static IEnumerable<IGraphicObjectViewModel> AfterSelfAndSelf(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter)
        {
            if (origin == null || filter == null)
                throw new ArgumentNullException();

            return AfterSelfFilterCore(origin, filter, true);
        }

        public static IEnumerable<T> AfterSelfAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfSelectorCore(origin, selector, true);
        }

        public static IEnumerable<T> AfterSelfAndSelf<T>(
            this IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector)
        {
            if (origin == null || filter == null || selector == null)
                throw new ArgumentNullException();

            return AfterSelfFilterSelectorCore(origin, filter, selector, true);
        }

        /// <summary>
        /// Locates origin with IndexOf and yields every child after it. For siblings [X, O, Y, Z],
        /// IndexOf returns 1, so index runs from 2 to 3, giving Y, Z.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> AfterSelfCore(
            IGraphicObjectViewModel origin,
            bool withSelf)
        {
            // origin is yielded before the parent check, so a root still yields itself when
            // withSelf is true.
            if (withSelf)
                yield return origin;
            
            var parent = origin.Parent;
            if (parent == null)
                yield break;

            // IndexOf uses the list's own equality, unlike the reference check in BeforeSelfCore.
            // If origin is not found it returns -1, index starts at 0, and all children are
            // yielded. Count is read once, when the loop starts.
            for (int index = parent.GraphicObjectViewModels.IndexOf(origin) + 1, count = parent.GraphicObjectViewModels.Count;
                 index < count; index++)
            {
                var sibling = parent.GraphicObjectViewModels[index];
                yield return sibling;
            }
        }

        /// <summary>
        /// filter runs on origin when withSelf is true, and on each later sibling.
        /// </summary>
        private static IEnumerable<IGraphicObjectViewModel> AfterSelfFilterCore(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            bool withSelf)
        {
            if (withSelf)
            {
                if (filter(origin))
                    yield return origin;
            }
            
            var parent = origin.Parent;
            if (parent == null)
                yield break;

            for (int index = parent.GraphicObjectViewModels.IndexOf(origin) + 1, count = parent.GraphicObjectViewModels.Count;
                 index < count; index++)
            {
                var sibling = parent.GraphicObjectViewModels[index];
                if (filter(sibling))
                    yield return sibling;
            }
        }
        
        /// <summary>
        /// selector is applied only to nodes that pass filter, origin included.
        /// </summary>
        private static IEnumerable<T> AfterSelfFilterSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, bool> filter,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            if (withSelf)
            {
                if (filter(origin))
                    yield return selector(origin);
            }
            
            var parent = origin.Parent;
            if (parent == null)
                yield break;

            for (int index = parent.GraphicObjectViewModels.IndexOf(origin) + 1, count = parent.GraphicObjectViewModels.Count;
                 index < count; index++)
            {
                var sibling = parent.GraphicObjectViewModels[index];
                if (filter(sibling))
                    yield return selector(sibling);
            }
        }
        
        private static IEnumerable<T> AfterSelfSelectorCore<T>(
            IGraphicObjectViewModel origin,
            Func<IGraphicObjectViewModel, T> selector,
            bool withSelf)
        {
            if (withSelf)
                yield return selector(origin);
            
            var parent = origin.Parent;
            if (parent == null)
                yield break;

            for (int index = parent.GraphicObjectViewModels.IndexOf(origin) + 1, count = parent.GraphicObjectViewModels.Count;
                 index < count; index++)
            {
                var sibling = parent.GraphicObjectViewModels[index];
                yield return selector(sibling);
            }
        }

        #endregion
        
        #endregion
    }
}
