using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// An observable collection whose items are also found by a key taken from each item; an item without a key
    /// (null) is kept but cannot be found by key.
    /// </summary>
    public abstract class ObservableKeyedCollectionBase<TKey, TItem> : ObservableCollection<TItem>
    {
        protected abstract TKey GetKey(TItem item);

        public bool ContainsKey(TKey key) => key != null && this.Any(item => EqualityComparer<TKey>.Default.Equals(GetKey(item), key));

        public bool TryGetValue(TKey key, out TItem item)
        {
            foreach (var candidate in this)
            {
                if (key != null && EqualityComparer<TKey>.Default.Equals(GetKey(candidate), key))
                {
                    item = candidate;
                    return true;
                }
            }

            item = default(TItem);
            return false;
        }
    }
}
