using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.Utilities
{
    /// <summary>
    /// A collection that holds its items weakly: it does not keep them alive, and an item that has
    /// been collected drops out of the count and the enumeration.
    /// </summary>
    public class WeakCollection<T> : IEnumerable<T> where T : class
    {
        private readonly List<WeakReference<T>> items = new List<WeakReference<T>>();

        /// <summary>Number of items still alive.</summary>
        public int Count
        {
            get
            {
                this.Purge();
                return this.items.Count;
            }
        }

        /// <summary>Adds an item; a null item is not kept.</summary>
        public void Add(T item)
        {
            if (item == null)
            {
                return;
            }

            this.Purge();
            this.items.Add(new WeakReference<T>(item));
        }

        /// <summary>Removes the first reference to the item; true when it was held.</summary>
        public bool Remove(T item)
        {
            for (var i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].TryGetTarget(out var target) && ReferenceEquals(target, item))
                {
                    this.items.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // A snapshot of the live items, so callers may add or remove while they enumerate.
            var alive = new List<T>(this.items.Count);
            foreach (var reference in this.items)
            {
                if (reference.TryGetTarget(out var target))
                {
                    alive.Add(target);
                }
            }

            return alive.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void Purge()
        {
            this.items.RemoveAll(reference => !reference.TryGetTarget(out _));
        }
    }
}
