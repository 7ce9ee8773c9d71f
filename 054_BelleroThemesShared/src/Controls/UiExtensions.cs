/*
 * Provides tree-walking helpers and selection helpers for RangeCollection. The ancestor search
 * follows the logical Parent for content elements and the visual parent for visuals, and the
 * descendant search walks the visual tree depth-first. The range helpers read a single index, the
 * first index, or a total count from a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Bellero.ThemesShared.Controls
{
    public static class UiExtensions
    {
        public static DependencyObject GetVisualParent(this DependencyObject child, Predicate<DependencyObject> predicate)
        {
            // The element itself is tested first, so the nearest matching self-or-ancestor is
            // returned, or null if none matches.
            return child.EnumerateSelfAndAncestors().FirstOrDefault(c => predicate(c));
        }

        /// <summary>
        /// FrameworkContentElement is not a Visual, so its logical Parent is followed. The walk
        /// stops at the root, or at any element that is neither a content element nor a Visual or
        /// Visual3D.
        /// </summary>
        public static IEnumerable<DependencyObject> EnumerateSelfAndAncestors(this DependencyObject child)
        {
            while (child != null)
            {
                yield return child;
                if (child is FrameworkContentElement fce)
                {
                    child = fce.Parent;
                }
                else if (child is Visual || child is Visual3D)
                {
                    child = VisualTreeHelper.GetParent(child);
                }
                else
                {
                    child = null;
                }
            }
        }

        /// <summary>
        /// Searches depth-first in pre-order: the parent itself, then each child followed by that
        /// child's subtree, in child order. The first match is returned, and a null parent returns
        /// null.
        /// </summary>
        public static DependencyObject GetVisualChild(this DependencyObject parent, Predicate<DependencyObject> predicate)
        {
            if (parent == null)
                return null;

            if (predicate(parent))
                return parent;

            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount;)
            {
                var child = VisualTreeHelper.GetChild(parent, i++);

                if (predicate(child))
                    return child;

                var descendant = GetVisualChild(child, predicate);
                if (descendant != null)
                    return descendant;
            }

            return null;
        }

        public static T GetVisualParent<T>(this DependencyObject child) where T : class
        {
            return child.GetVisualParent(c => c is T) as T;
        }

        public static T GetVisualChild<T>(this DependencyObject parent) where T : class
        {
            return parent.GetVisualChild(c => c is T) as T;
        }

        /// <summary>
        /// Returns an index only for exactly one range covering one index. For example, one range
        /// 5..5 gives 5; one range 5..7, two ranges, or null give defaultIndex.
        /// </summary>
        public static int GetSingleSelectionIndexOrDefault(this RangeCollection ranges, int defaultIndex = -1)
        {
            if (ranges == null || ranges.Count != 1)
            {
                return defaultIndex;
            }

            var range = ranges.First();
            return range.StartIndex == range.EndIndex ? range.StartIndex : defaultIndex;
        }

        /// <summary>
        /// Uses the start of the first range in the collection's enumeration order.
        /// </summary>
        public static int GetFirstSelectionIndexOrDefault(this RangeCollection ranges, int defaultIndex = -1)
        {
            if (ranges == null || ranges.Count == 0)
            {
                return defaultIndex;
            }

            return ranges.First().StartIndex;
        }

        /// <summary>
        /// Adds up each range's Count; a null collection counts as 0.
        /// </summary>
        public static int SelectedItemsCount(this RangeCollection ranges)
        {
            if (ranges == null)
            {
                return 0;
            }

            return ranges.Sum(x => x.Count);
        }
    }
}
