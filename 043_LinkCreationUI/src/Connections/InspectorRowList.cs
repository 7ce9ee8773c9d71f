/*
 * Keeps the inspector's rows in a List and ties two operations to the UI. Add also attaches the
 * row's cells to the owner's columns. Clear disposes every row before emptying the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LinkCreationUI.Connections
{
	public class InspectorRowList : IList<InspectorRow>
	{
		private ConnectionParameterInspector _Owner;
		private List<InspectorRow> _List;

		public InspectorRowList(ConnectionParameterInspector Owner)
		{
			_Owner = Owner;
			_List = new List<InspectorRow>();
		}

		public int Count
		{
			get
			{
				return _List.Count;
			}
		}

		InspectorRow IList<InspectorRow>.this[int index]
		{
			get
			{
				return _List[index];
			}
			set
			{
			}
		}

		bool ICollection<InspectorRow>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public void Clear()
		{
			// Disposing each row unsubscribes it from its parameter and disposes its cells, which
			// takes them out of the columns.
			foreach (InspectorRow item in _List)
				item.Dispose();
			_List.Clear();
		}

		public void Add(InspectorRow item)
		{
			_List.Add(item);
			item.AddToInspector();
		}

		public bool Contains(InspectorRow item)
		{
			return _List.Contains(item);
		}

		public void CopyTo(InspectorRow[] array, int arrayIndex)
		{
		}
		/// <summary>
		/// Remove, RemoveAt and Insert only change the list; the row's cells are neither attached
		/// nor detached here.
		/// </summary>
		public bool Remove(InspectorRow item)
		{
			return _List.Remove(item);
		}

		void IList<InspectorRow>.RemoveAt(int index)
		{
			_List.RemoveAt(index);
		}

		IEnumerator<InspectorRow> IEnumerable<InspectorRow>.GetEnumerator()
		{
			return _List.GetEnumerator();
		}
		public IEnumerator GetEnumerator()
		{
			return _List.GetEnumerator();
		}

		public int IndexOf(InspectorRow item)
		{
			return _List.IndexOf(item);
		}

		public void Insert(int index, InspectorRow item)
		{
			_List.Insert(index, item);
		}
	}
}
