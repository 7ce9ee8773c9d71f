using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.Infrastructure
{
    /*Use List in thread safe way with interface IList<T> */
    public class ThreadSafeList<T> : IList<T>
    {
        /// <summary>
        /// Every member takes lockObject, so single calls are atomic; a sequence such as Contains
        /// then Add is not atomic as a whole.
        /// </summary>
        private readonly List<T> internalList;
        private readonly object lockObject = new object();

        public ThreadSafeList()
        {
            internalList = new List<T>();
        }

        public int Count
        {
            get
            {
                lock (lockObject)
                {
                    return internalList.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                lock (lockObject)
                {
                    return false;
                }
            }
        }

        public T this[int index]
        {
            get
            {
                lock (lockObject)
                {
                    return internalList[index];
                }
            }
            set
            {
                lock (lockObject)
                {
                    internalList[index] = value;
                }
            }
        }

        public void Add(T item)
        {
            lock (lockObject)
            {
                internalList.Add(item);
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            lock (lockObject)
            {
                // The whole range is added under one lock, so readers see either none or all of
                // the items.
                internalList.AddRange(items);
            }
        }

        public void Clear()
        {
            lock (lockObject)
            {
                internalList.Clear();
            }
        }

        public bool Contains(T item)
        {
            lock (lockObject)
            {
                return internalList.Contains(item);
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (lockObject)
            {
                internalList.CopyTo(array, arrayIndex);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration walks a snapshot copied under the lock, so other threads may change the
            // list while a caller iterates without breaking the loop, but later changes are not
            // seen.
            lock (lockObject)
            {
                return internalList.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            lock (lockObject)
            {
                return internalList.IndexOf(item);
            }
        }

        public void Insert(int index, T item)
        {
            lock (lockObject)
            {
                // Index arguments keep List<T> rules: an index out of range throws inside the
                // lock, and the lock is still released.
                internalList.Insert(index, item);
            }
        }

        public bool Remove(T item)
        {
            lock (lockObject)
            {
                return internalList.Remove(item);
            }
        }

        public void RemoveAt(int index)
        {
            lock (lockObject)
            {
                internalList.RemoveAt(index);
            }
        }
    }
}
