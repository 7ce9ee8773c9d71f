/*
 * Wraps a HashSet so that bindings can watch it. Each add, remove or clear that changes the set
 * raises PropertyChanged for Count and for the indexer name, then CollectionChanged. Between
 * SuspendNotifications and ResumeNotifications no events fire at all. Resuming raises one Count,
 * indexer and Reset notification, so a caller can make many changes and listeners refresh once.
 * Duplicate adds and removes of absent items change nothing and raise nothing, because they follow
 * the HashSet's bool result.
 */
namespace Bellero.Infrastructure.SearchUtility
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    public class DeferredObservableHashSet<T> : ICollection<T>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        private readonly HashSet<T> _items = new HashSet<T>();
        /// <summary>
        /// Name raised along with Count, so that bindings to the indexed content read the items
        /// again.
        /// </summary>
        private const string ItemIdentifier = "Item[]";
        /// <summary>
        /// While true, Add, Remove and Clear raise nothing, and the On* methods drop any event they
        /// are given.
        /// </summary>
        private bool _isSuspended;

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return this._items.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<T>)this._items).IsReadOnly; }
        }

        /// <summary>
        /// Returns false for a duplicate, leaving the set and all listeners untouched.
        /// </summary>
        public bool Add(T item)
        {
            if (this._items.Add(item))
            {
                if (!_isSuspended)
                {
                    OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                    OnPropertyChanged(new PropertyChangedEventArgs(ItemIdentifier));
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The explicit ICollection form discards the bool, so duplicate adds through the interface
        /// fail silently.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            this.Add(item);
        }

        public void Clear()
        {
            // Notifications fire even when the set was already empty.
            this._items.Clear();

            if (!_isSuspended)
            {
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs(ItemIdentifier));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public bool Contains(T item)
        {
            return this._items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this._items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public bool Remove(T item)
        {
            if (this._items.Remove(item))
            {
                if (!_isSuspended)
                {
                    OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                    OnPropertyChanged(new PropertyChangedEventArgs(ItemIdentifier));
                    // A removal is reported as Reset, not Remove, so listeners read the whole set
                    // again.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the flag before raising, because the On* methods drop events while suspended. The
        /// Reset fires even if nothing changed during the suspension.
        /// </summary>
        public void ResumeNotifications(bool triggerNotifications = true)
        {
            _isSuspended = false;

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs(ItemIdentifier));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void SuspendNotifications()
        {
            _isSuspended = true;
        }

        /// <summary>
        /// Raises only when notifications are not suspended and a handler is attached.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_isSuspended && this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Like OnCollectionChanged, it does nothing while suspended or when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!_isSuspended && this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }
    }
}
