using Bellero.DomainLayer.Interface.Models.Validations;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models
{
    internal class FeedbackItemCollection : IFeedbackItemCollection
    {
        /// <summary>
        /// _items holds every item once; _itemTypeMap indexes the same items by type and then by
        /// model identifier. Both must always change together under _syncObject.
        /// </summary>
        private HashSet<IFeedbackItem> _items;
        private ConcurrentDictionary<FeedbackItemType, Dictionary<string, HashSet<IFeedbackItem>>> _itemTypeMap;

        public FeedbackItemCollection()
        {
            _items = new HashSet<IFeedbackItem>();
            _itemTypeMap = new ConcurrentDictionary<FeedbackItemType, Dictionary<string, HashSet<IFeedbackItem>>>();
        }

        /// <summary>
        /// Adds the FeedbackItem to the collection if it is not already present.
        /// </summary>
        /// <param name="feedbackItem"></param>
        public void Add(IFeedbackItem feedbackItem)
        {
            lock (_syncObject)
            {
                _items.Add(feedbackItem);
                // The inner Dictionary is not thread safe, so this line relies on the lock and not
                // on the ConcurrentDictionary alone.
                _itemTypeMap.GetOrAdd(feedbackItem.ItemType, (type) => new Dictionary<string, HashSet<IFeedbackItem>>()).GetOrAdd(feedbackItem.ModelIdentifier, (ty) => new HashSet<IFeedbackItem>()).Add(feedbackItem);
            }
        }

        /// <summary>
        /// Removes all of the feedback items
        /// </summary>
        public void Clear()
        {
            lock (_syncObject)
            {
                _items.Clear();
                _itemTypeMap.Clear();
            }
        }

        /// <summary>
        /// Removes all items in that are in the given collection.
        /// </summary>
        /// <param name="other"></param>
        public void ExceptWith(IEnumerable<IFeedbackItem> other)
        {
            lock (_syncObject)
            {
                // Any() may enumerate a lazy source an extra time before the loop runs.
                if (other == null || !other.Any())
                {
                    return;
                }

                foreach (var o in other)
                {
                    // Remove takes the same lock again; Monitor is re-entrant, so this call cannot
                    // deadlock.
                    Remove(o);
                }
            }
        }

        public IEnumerator<IFeedbackItem> GetEnumerator()
        {
            lock (_syncObject)
            {
                // The lock covers the copy of the items; the iteration runs over that copy.
                return _items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_syncObject)
            {
                return _items.ToList().GetEnumerator();
            }
        }

        /// <summary>
        /// Returns all of the feedback items for the given model
        /// </summary>
        /// <param name="modelIdentifier"></param>
        /// <returns></returns>
        public IEnumerable<IFeedbackItem> GetFeedbackItemsByModel(FeedbackItemType itemType, string modelIdentifier)
        {
            lock (_syncObject)
            {
                if (_itemTypeMap.TryGetValue(itemType, out var hMap) && hMap.ContainsKey(modelIdentifier))
                {
                    // The items are copied while the lock is held.
                    return hMap[modelIdentifier].ToList();
                }
                return new HashSet<IFeedbackItem>();
            }
        }

        /// <summary>
        /// Returns all of the feedback items for the given FeedbackItemType
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public IEnumerable<IFeedbackItem> GetFeedbackItemsByType(FeedbackItemType itemType)
        {
            lock (_syncObject)
            {
                if (_itemTypeMap.TryGetValue(itemType, out var hMap))
                {
                    // The items are copied while the lock is held.
                    return hMap.Values.SelectMany(s => s).ToList();
                }
                return new HashSet<IFeedbackItem>();
            }
        }

        /// <summary>
        /// Removes the item from the collection if it is present.
        /// </summary>
        /// <param name="item"></param>
        public void Remove(IFeedbackItem item)
        {
            lock (_syncObject)
            {
                if (_itemTypeMap.TryGetValue(item.ItemType, out var hMap))
                {
                    if (hMap.TryGetValue(item.ModelIdentifier, out var hashItems))
                    {
                        // An emptied model set stays in the map, so later lookups simply return an
                        // empty set.
                        hashItems.Remove(item);
                    }
                }
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Adds all of the items from the other collection to the given collection
        /// </summary>
        /// <param name="other"></param>
        public void UnionWith(IEnumerable<IFeedbackItem> other)
        {
            lock (_syncObject)
            {
                if (other == null || !other.Any())
                {
                    return;
                }

                foreach (var o in other)
                {
                    Add(o);
                }
            }
        }

        private readonly object _syncObject = new object();
    }
}
