using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    /// <summary>
    /// The children of a container in z-order, the first at the bottom. Each element knows the
    /// collection it stands in (<see cref="GetOwnerCollection"/>).
    /// </summary>
    public class ElementCollection : ObservableCollection<IElement>
    {
        private static readonly ConditionalWeakTable<IElement, ElementCollection> OwnerCollections = new ConditionalWeakTable<IElement, ElementCollection>();

        public ElementCollection(IContainerElement owner)
        {
            Owner = owner;
        }

        public IContainerElement Owner { get; }

        /// <summary>The collection <paramref name="element"/> was last put in, null when it stands in none.</summary>
        public static ElementCollection GetOwnerCollection(IElement element) =>
            element != null && OwnerCollections.TryGetValue(element, out var collection) ? collection : null;

        protected override void InsertItem(int index, IElement item)
        {
            base.InsertItem(index, item);
            SetOwner(item, this);
        }

        protected override void SetItem(int index, IElement item)
        {
            SetOwner(this[index], null);
            base.SetItem(index, item);
            SetOwner(item, this);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            SetOwner(item, null);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                SetOwner(item, null);
            }
            base.ClearItems();
        }

        private void SetOwner(IElement item, ElementCollection collection)
        {
            if (item == null)
            {
                return;
            }

            if (OwnerCollections.TryGetValue(item, out var current))
            {
                // A move (remove, then insert elsewhere) leaves the element with its new collection.
                if (collection == null && !ReferenceEquals(current, this))
                {
                    return;
                }
                OwnerCollections.Remove(item);
            }

            if (collection != null)
            {
                OwnerCollections.Add(item, collection);
            }
        }

        /// <summary>Removes the element whose id is <paramref name="id"/>; false when none of the collection's is.</summary>
        public bool RemoveById(Guid id)
        {
            var item = this.FirstOrDefault(e => e.Id == id);
            return item != null && Remove(item);
        }
    }
}
