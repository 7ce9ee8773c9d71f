/*
 * Keeps a Collection<T> free of duplicates by overriding the two hooks that every insert and every
 * replace go through, using a linear scan with the chosen comparer. A rejected item is dropped
 * silently, so Add can leave Count unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Domain.Core.Common
{
    /// <summary>A list that holds each item once (by its comparer): adding or setting an item it holds already changes nothing.</summary>
    public class UniqueList<T> : Collection<T>
    {
        private readonly IEqualityComparer<T> _comparer;

        public UniqueList(IEqualityComparer<T> comparer)
        {
            _comparer = comparer ?? EqualityComparer<T>.Default;
        }

        protected override void InsertItem(int index, T item)
        {
            if (Find(item) < 0)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void SetItem(int index, T item)
        {
            var existing = Find(item);
            // The item is allowed when it is new or already sits at this very index; when it
            // equals an item elsewhere, the slot keeps its old value.
            if (existing < 0 || existing == index)
            {
                base.SetItem(index, item);
            }
        }

        private int Find(T item)
        {
            for (var i = 0; i < Count; i++)
            {
                if (_comparer.Equals(this[i], item))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
