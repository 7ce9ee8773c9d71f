using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.Utilities
{
    /// <summary>
    /// Extension methods that hand a sequence to a view as an observable collection.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// A new observable collection holding the items of the sequence, in order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
