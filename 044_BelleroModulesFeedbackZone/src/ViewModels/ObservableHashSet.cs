using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    /// <summary>
    /// Helper class to provide a HashSet that implements the observer pattern.
    /// </summary>
    /// <typeparam name="T"> The type of elements in the HashSet.</typeparam>
    public class ObservableHashSet<T> : INotifyCollectionChanged, IEnumerable<T>
    {
        /// <summary>
        /// The local data
        /// </summary>
        private HashSet<T> localData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableHashSet{T}"/> class.
        /// </summary>
        /// <param name="equalityComparer">The equality comparer.</param>
        public ObservableHashSet(EqualityComparer<T> equalityComparer)
        {
            // The comparer decides which items are duplicates, so Add returns false for a message
            // equal to one already held.
            this.localData = new HashSet<T>(equalityComparer);
        }

        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #region IEnumerable Region 

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this.localData.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator is public, while the generic one is reached only through
        /// IEnumerable&lt;T&gt;.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.localData.GetEnumerator();
        }
        #endregion

        #region Add region 

        /// <summary>
        /// Adds the specified new item.
        /// </summary>
        /// <param name="newItem">The new item.</param>
        public bool Add(T newItem)
        {
            // An event is raised only when the item was really added, so adding a duplicate
            // notifies no one.
            var added = this.localData.Add(newItem);

            if (added)
            {
                this.OnCollectionChanged(NotifyCollectionChangedAction.Add, newItem);
            }

            return added;
        }
        #endregion

        #region Clear region 
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Clearing an empty set raises no Reset event.
            if (this.localData.Count > 0)
            {
                this.localData.Clear();
                this.OnCollectionChanged(NotifyCollectionChangedAction.Reset);
            }
        }
        #endregion

        #region Remove region 

        /// <summary>
        /// Removes the specified remove item.
        /// </summary>
        /// <param name="removeItem">The remove item.</param>
        public bool Remove(T removeItem)
        {
            // Removal raises Reset instead of Remove, so bound views reload the whole list. The
            // item argument is ignored for Reset.
            var removed = this.localData.Remove(removeItem);

            if (removed)
            {
                this.OnCollectionChanged(NotifyCollectionChangedAction.Reset, removeItem);
            }

            return removed;
        }
        #endregion

        #region OnCollectionChanged region 
        /// <summary>
        /// Raises the <see cref="E:CollectionChanged" /> event.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="changedItem">The changed item.</param>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, object changedItem = null)
        {
            // Nothing is raised when there are no subscribers, and any action other than Reset,
            // Add or Remove is dropped.
            if (this.CollectionChanged != null)
            {
                switch (action)
                {
                    case NotifyCollectionChangedAction.Reset:
                        // Reset event args must not carry an item, or their constructor throws, so
                        // the item is left out on this path.
                        this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action));
                        break;

                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Remove:
                        this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, changedItem));
                        break;
                }
            }
        }

        #endregion
    }
}
