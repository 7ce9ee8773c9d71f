/*
 * A Collection<T> that can be made read-only in place: Freeze sets a flag that has no way back,
 * and every mutation hook (insert, set, remove, clear) checks that flag before doing its work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Domain.Core.Common
{
    /// <summary>A list that can be made read-only: once <see cref="Freeze"/> is called, every change throws.</summary>
    public class FreezableList<T> : Collection<T>
    {
        public bool IsFrozen { get; private set; }

        public void Freeze()
        {
            IsFrozen = true;
        }

        /// <summary>
        /// Each item goes through Add and therefore InsertItem, so calling this on a frozen list
        /// throws at the first item and adds none.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            CheckFrozen();
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            CheckFrozen();
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckFrozen();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            CheckFrozen();
            base.ClearItems();
        }

        /// <summary>
        /// Shared guard for every mutation hook; reading and enumerating stay allowed after Freeze.
        /// </summary>
        private void CheckFrozen()
        {
            if (IsFrozen)
            {
                throw new InvalidOperationException("The list is frozen.");
            }
        }
    }
}
