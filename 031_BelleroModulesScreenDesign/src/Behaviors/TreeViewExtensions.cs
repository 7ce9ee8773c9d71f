/*
 * Yields the container that the parent generated for each item of an ItemCollection that is an
 * IList. Items with no generated container, or whose container is not an ItemsControl, are
 * skipped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using Bellero.Utilities;

namespace Bellero.Modules.ScreenDesign.Behaviors
{
    [CoverageExclude]
    public static class TreeViewExtensions
    {
        public static IEnumerable<ItemsControl> ToItemsControlCollection(this ItemCollection collection, ItemsControl parent)
        {
            if (collection is IList items)
            {
                foreach (var item in items)
                {
                    var container = parent.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                    if (container != null)
                    {
                        yield return container;
                    }
                }
            }
        }
    }
}
