using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// Walks the containers a tree or list has generated for its items.
    /// </summary>
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The generated containers of the items that are ItemsControls (tree view items), in item
        /// order; items without a realized container, such as virtualized ones, are skipped.
        /// </summary>
        public static IEnumerable<ItemsControl> ToItemsControlCollection(this ItemCollection collection, ItemsControl parent)
        {
            foreach (var item in (IList)collection)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is ItemsControl container)
                {
                    yield return container;
                }
            }
        }
    }
}
