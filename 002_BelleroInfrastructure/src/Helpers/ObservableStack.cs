/*
 * Bounded LIFO stack of objects that reports changes through collection and property change
 * events. The top is kept at index 0 of the inner list, so Push inserts at the front, Pop removes
 * from the front, and the indexer and enumerator run from newest to oldest. Before every insert,
 * Push calls HandleOverflow, which drops the entry at index Capacity - 1 once Count reaches
 * Capacity. Every change that alters Count also raises a PropertyChanged for Count after the
 * collection event.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Bellero.Infrastructure.Helpers
{
	public class ObservableStack : IObservableStack
	{
		private const int DefaultCapacity = 50;
		private int capacity;

		private List<object> collection;

		public ObservableStack()
		{
			Capacity = DefaultCapacity;
			collection = new List<object>();
		}

		public ObservableStack(int capacity)
		{
			Capacity = capacity;
			collection = new List<object>();
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public event PropertyChangedEventHandler PropertyChanged;

		public int Capacity
		{
			get => capacity;
			private set => capacity = value;
		}

		public int Count => collection.Count;

		public bool IsSynchronized => true;

		public object SyncRoot => this;

		public object this[int index]
		{
			get => collection.ElementAt(index);
		}

		public void Clear()
		{
			collection.Clear();
			// Raises a single Reset instead of one Remove per item.
			OnCollectionReset();
			OnPropertyChanged(nameof(Count));
		}

		public object Clone()
		{
			// Shallow copy: the clone shares the event handlers but gets its own inner list.
			var clone = (ObservableStack)MemberwiseClone();
			clone.collection = new List<object>(collection);
			return clone;
		}

		public void CopyTo(System.Array array, int index)
		{
			// array must be an object[] or the cast throws; items arrive top first.
			collection.CopyTo((object[])array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return collection.GetEnumerator();
		}

		public object Peek()
		{
			object item = null;

			// Returns null when empty, so a pushed null looks the same as an empty stack.
			if (Count != 0)
				item = collection[0];

			return item;
		}

		public object Pop()
		{
			object item = null;

			if (Count != 0)
			{
				item = collection[0];
				collection.RemoveAt(0);
				OnCollectionRemoved(item, 0);
				OnPropertyChanged(nameof(Count));
			}

			return item;
		}

		public void Push(object item)
		{
			HandleOverflow();

			collection.Insert(0, item);
			OnCollectionAdded(item, 0);
			OnPropertyChanged(nameof(Count));
		}

		public void Remove(object item)
		{
			// IndexOf uses Equals, so only the first match, the one nearest the top, is removed.
			var itemIndex = collection.IndexOf(item);
			// Raises no event when the item is absent.
			if (itemIndex < 0)
				return;
			collection.RemoveAt(itemIndex);
			OnCollectionRemoved(item, itemIndex);
			OnPropertyChanged(nameof(Count));
		}

		private void HandleOverflow()
		{
			// Example: with Capacity 50 and 50 items, index 49 (the oldest) is removed, raising
			// Remove, before the new item goes to index 0 and raises Add.
			if (Count >= capacity)
			{
				var itemIndex = capacity - 1;
				var item = collection[itemIndex];
				collection.RemoveAt(itemIndex);
				OnCollectionRemoved(item, itemIndex);
				OnPropertyChanged(nameof(Count));
			}
		}

		private void OnCollectionAdded(object item, int index)
		{
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
		}

		private void OnCollectionRemoved(object item, int index)
		{
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
		}

		private void OnCollectionReset()
		{
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
