// Stand-in for Prism 5's Microsoft.Practices.Prism.CollectionExtensions (outside library, not served by NuGet):
// adds a sequence of items to a collection, one by one, in order.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            if (collection == null) throw new ArgumentNullException(nameof(collection));
            if (items == null) throw new ArgumentNullException(nameof(items));

            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
