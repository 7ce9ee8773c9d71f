/*
 * Holds the inspector's rows and keeps the inspector's columns in step for two operations. Add
 * appends a row and puts its controls into the columns, and Clear disposes every row and then
 * empties the list. The other members change only the underlying list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SymbolsDisplay.Connections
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

        public int Count { get { return _List.Count; } }

        /// <summary>
        /// Reachable only through IList&lt;InspectorRow&gt;; assignments are ignored.
        /// </summary>
        InspectorRow IList<InspectorRow>.this[int index]
        {
            get { return _List[index]; }
            set { }
        }

        bool ICollection<InspectorRow>.IsReadOnly { get { return false; } }

        public void Clear()
        {
            // Rows are disposed before the list is emptied, which releases their controls and
            // parameter hooks. A cleared row should not be added again.
            foreach (InspectorRow r in _List) r.Dispose();
            _List.Clear();
        }

        public void Add(InspectorRow item)
        {
            _List.Add(item);
            // The new row's controls appear below those already shown, matching list order.
            item.AddToInspector();
        }

        public bool Contains(InspectorRow item)
        {
            return _List.Contains(item);
        }

        public void CopyTo(InspectorRow[] array, int arrayIndex)
        {
        }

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

        /// <summary>
        /// This public non-generic enumerator is the one foreach picks on an InspectorRowList, so
        /// loops need an explicit InspectorRow element type.
        /// </summary>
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
