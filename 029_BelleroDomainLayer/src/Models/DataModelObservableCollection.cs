using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Models
{
    /// <summary>
    /// Observable collection of data models that keeps them looked up by model id and by name.
    /// The name lookup follows renames through the models' NameChanged event. New ids are the
    /// smallest free id at or above startID.
    /// </summary>
    [Serializable]
    internal class DataModelObservableCollection<T> : ObservableCollection<T> where T : IDataModel
    {
        protected readonly Dictionary<int, T> _idLookUp = new Dictionary<int, T>();

        protected readonly Dictionary<string, T> _nameLookup = new Dictionary<string, T>();

        /// <summary>The lowest id GetNextAvailableId hands out.</summary>
        protected int startID = 1;

        public new virtual void Add(T item)
        {
            base.Add(item);
        }

        public new virtual void Insert(int index, T item)
        {
            base.Insert(index, item);
        }

        public bool ContainsId(int id) => this._idLookUp.ContainsKey(id);

        public bool ContainsName(string name) => name != null && this._nameLookup.ContainsKey(name);

        /// <summary>The model with the id, or the default when there is none.</summary>
        public T FindItemById(int id)
        {
            this._idLookUp.TryGetValue(id, out var item);
            return item;
        }

        /// <summary>The model with the name, or the default when there is none.</summary>
        public T FindItemByName(string name)
        {
            this.TryFindItemByName(name, out var item);
            return item;
        }

        public bool TryFindItemById(int id, out T item) => this._idLookUp.TryGetValue(id, out item);

        public bool TryFindItemByName(string name, out T item)
        {
            if (name == null)
            {
                item = default(T);
                return false;
            }

            return this._nameLookup.TryGetValue(name, out item);
        }

        /// <summary>The smallest id at or above startID that no model in the collection has.</summary>
        public virtual int GetNextAvailableId()
        {
            var id = this.startID;
            while (id < int.MaxValue && this._idLookUp.ContainsKey(id))
            {
                id++;
            }

            return id;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            this.Track(item);
        }

        /// <summary>Removes the model at the index, which the caller names as well.</summary>
        protected void RemoveItem(int index, T item)
        {
            this.RemoveItem(index);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            this.Untrack(item);
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            this.Untrack(old);
            this.Track(item);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                if (item != null)
                {
                    item.NameChanged -= this.OnNameChanged;
                }
            }

            base.ClearItems();
            this._idLookUp.Clear();
            this._nameLookup.Clear();
        }

        /// <summary>Moves the renamed model to its new name in the name lookup.</summary>
        protected virtual void OnNameChanged(object sender, DataModelNameChangedEventArgs e)
        {
            if (!(sender is T item))
            {
                return;
            }

            if (e.OldValue != null && this._nameLookup.TryGetValue(e.OldValue, out var held) && ReferenceEquals(held, item))
            {
                this._nameLookup.Remove(e.OldValue);
            }

            if (e.NewValue != null)
            {
                this._nameLookup[e.NewValue] = item;
            }
        }

        private void Track(T item)
        {
            if (item == null)
            {
                return;
            }

            this._idLookUp[item.ModelId] = item;
            if (item.Name != null)
            {
                this._nameLookup[item.Name] = item;
            }

            item.NameChanged += this.OnNameChanged;
        }

        private void Untrack(T item)
        {
            if (item == null)
            {
                return;
            }

            item.NameChanged -= this.OnNameChanged;
            if (this._idLookUp.TryGetValue(item.ModelId, out var byId) && ReferenceEquals(byId, item))
            {
                this._idLookUp.Remove(item.ModelId);
            }

            if (item.Name != null && this._nameLookup.TryGetValue(item.Name, out var byName) && ReferenceEquals(byName, item))
            {
                this._nameLookup.Remove(item.Name);
            }
        }
    }

    /// <summary>
    /// Thrown when the lookups of a data model collection no longer agree with its items.
    /// </summary>
    [Serializable]
    internal class CollectionNotSyncException : Exception
    {
        public CollectionNotSyncException()
            : base("The collection lookups are out of step with its items.")
        {
        }
    }
}
