using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.Utilities
{
    /// <summary>
    /// Copies of a sequence into the collection type that views bind to.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// A new observable collection holding the items of the sequence in order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
