using System;
using System.Collections;
using System.Collections.Generic;
using JaldeMex.SymbolSharing.Utility;


namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// Class Enumeration values list
    /// </summary>
    public sealed class EnumerationValuesList : ICollection, IDisposable
    {

        #region Internals Vars.

        // internals
        private readonly EnumerationDataType _Owner;
        private readonly List<ValueOfEnumerationDataType> _InternalList;
        #endregion Internals Vars.

        /// <summary>
        /// Constructor for an EnumerationValuesList.
        /// </summary>
        /// <param name="TheOwner"></param>
        public EnumerationValuesList(EnumerationDataType TheOwner)
        {
            _Owner = TheOwner;
            // The list starts empty and is filled only through the methods below.
            _InternalList = new List<ValueOfEnumerationDataType>();
        }

        #region Interface implementation

        /// <summary>
        /// Event raised when the list or one of its items has changed.
        /// </summary>
        internal event InternalSubElementEventHandler OnElementChanged;

        /// <summary>
        /// Read the Count of items.
        /// </summary>
        public int Count
        {
            get { return _InternalList.Count; }
        }

        /// <summary>
        /// This EnumerationValuesList can't be synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Read the object itself.So this EnumerationValuesList object can't be synchronized.
        /// </summary>
        public object SyncRoot
        {
            // Returning this means callers that lock on SyncRoot lock on the list object itself.
            get { return this; }
        }

        /// <summary>
        /// Read/Write a ValueOfEunmerationDataType object on the based of the Index (0 to N).
        /// </summary>
        /// <param name="Index">Index of the item to read/write</param>
        /// <returns>the ValueOfEnumerationDataType object on the base of the Index (0 to N)</returns>
        public ValueOfEnumerationDataType this[Int32 Index]
        {
            get
            {
                return _InternalList[Index];
            }
            set
            {
                // The read-only check comes first, so nothing is disposed or replaced on a
                // read-only link even when the index is also invalid.
                if (_Owner.AttachedToLink.ReadOnly)
                    throw new InvalidOperationException("Symbol Link is Readonly.");

                if (Index < 0 || Index >= _InternalList.Count)
                    throw new ArgumentException("Index out of Range");

                // The old item is unsubscribed before it is disposed, so its disposal cannot raise
                // a change through this list.
                ValueOfEnumerationDataType oldItem = _InternalList[Index];

                UnsubscribeToElementChangedEvent(oldItem);

                oldItem.Dispose();

                _InternalList[Index] = value;

                // The new item is placed at the index as given, without the sort or duplicate
                // checks used by Add and Insert.
                SubscribeToElementChangedEvent(value);

                RaiseEventOnElementChanged();
            }

        }

        /// <summary>
        /// Returns the Type of data used in the values collection.
        /// </summary>
        public DataTypeKind ValuesDataTypeKind => _Owner.BaseOfType;

        /// <summary>
        /// Read only access to the EnumerationList owner object
        /// </summary>
        public EnumerationDataType Owner => _Owner;

        /// <summary>
        /// This method returns the Enumerator.
        /// </summary>
        /// <returns>An enumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return _InternalList.GetEnumerator();
        }

        /// <summary>
        /// This EnumerationValuesList can't be copied to anywhere else.
        /// </summary>
        /// <param name="array">Not used, can't be!</param>
        /// <param name="index">Not used, can't be used !</param>
        public void CopyTo(Array array, Int32 index)
        {
            // Copying out through ICollection is refused; GetEnumerator or GetArrayOfValues can be
            // used to read the items.
            throw new InvalidOperationException();
        }
        #endregion Interface implementation

        #region public methods

        /// <summary>
        ///  Search for the ValueOfEnumerationDataType item for the value.
        /// </summary>
        /// <param name="TheValueToFind">The ValueOfEnumerationDataType item to find.</param>
        /// <returns>ValueOfEnumerationDataType item if found, else null</returns>
        public ValueOfEnumerationDataType FindItemforValue(object TheValueToFind)
        {
            foreach (var item in _InternalList)
            {
                // Values are compared with object.Equals, so equal values in different instances match.
                if (object.Equals(item.Value, TheValueToFind))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        ///  Search for the ValueOfEnumerationDataType item for the name.
        /// </summary>
        /// <param name="TheName">The ValueOfEnumerationDataType item name .</param>
        /// <returns>ValueOfEnumerationDataType item if found, else null</returns>
        public ValueOfEnumerationDataType FindItemforName(String TheName)
        {
            foreach (var item in _InternalList)
            {
                if (item.Name == TheName)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        ///  This method returns a object[] of ValueOfEnumerationDataType.
        /// </summary>
        /// <returns>object[] of ValueOfEnumerationDataType</returns>
        public Object[] GetArrayOfValues()
        {
            // The array holds the raw Value of each item in list order, which is ascending when
            // items came in through Add or Insert.
            object[] values = new Object[_InternalList.Count];
            int i = 0;

            foreach (var item in _InternalList)
            {
                values[i] = item.Value;
                i++;
            }

            return values;
        }

        /// <summary>
        /// This method updates the values with other values(especialy used by the SymbolSharingEngine).
        /// </summary>
        /// <param name="ListOfValues"></param>
        public void UpdateFrom(ArrayList ListOfValues)
        {
            if (ListOfValues == null)
                throw new ArgumentNullException("ListOfValues");

            Boolean ValuesAreDifferent = false;

            // A different count is enough to decide, so the item by item comparison runs only when
            // the counts match.
            if (ListOfValues.Count != _InternalList.Count)
                ValuesAreDifferent = true;
            else
            {
                // Same number of values...Then check that the value are same too.
                for (Int32 i = 0; i < _InternalList.Count; i++)
                {
                    // The comparison is by position, so the same values in a different order count
                    // as a change and cause a rebuild.
                    if (!(_InternalList[i].Equals(ListOfValues[i])))
                    {
                        ValuesAreDifferent = true;
                        break;
                    }

                }
            }



            // Owner listeners are notified only when something really changed, so a repeated
            // update with equal content raises no event.
            if (ValuesAreDifferent)
            {
                foreach (ValueOfEnumerationDataType oldItem in _InternalList)
                {
                    UnsubscribeToElementChangedEvent(oldItem);

                    if (!ListOfValues.Contains(oldItem))
                        oldItem.Dispose();
                }

                _InternalList.Clear();

                // The incoming items go in exactly as given, without the sorting, duplicate and
                // read-only checks that Add applies.
                foreach (ValueOfEnumerationDataType item in ListOfValues)
                {
                    _InternalList.Add(item);

                    SubscribeToElementChangedEvent(item);
                }

                RaiseEventOnElementChanged();
            }


        }

        /// <summary>
        ///  This method add a value to the EnumerationValuesList.
        /// </summary>
        /// <param name="TheValue">the ValueOfEnumerationDataType to add.</param>
        public void Add(ValueOfEnumerationDataType TheValue)
        {
            // Readonly Flag
            if (_Owner.AttachedToLink.ReadOnly)
                throw new InvalidOperationException("The SymbolLink is ReadOnly");

            if (TheValue == null)
                throw new ArgumentNullException("TheValue", "ValueOfEnumerationDataType argument cannot be null!");

            if (TheValue.Value == null ||
               string.IsNullOrWhiteSpace(TheValue.Name))
                throw new ArgumentNullException("TheValue", "ValueOfEnumerationDataType argument has an invalid alue or invalid Name!");

            if (_InternalList.Count == 0)
            {
                // No need for an insert.
                this._InternalList.Add(TheValue);

                SubscribeToElementChangedEvent(TheValue);

                RaiseEventOnElementChanged();
            }
            else
            {
                // Need the Value to be sorted in the list
                // Compare to the last item of the list. 
                if (Utilities.TypedValue1IsLowerThanValue2(TheValue.Value, _InternalList[_InternalList.Count - 1].Value, _Owner.BaseOfType))
                {
                    // The new value is officialy lower than the last in the List : Let's Insert it into the List
                    Insert(TheValue);
                }
                else
                {
                    // A value that is neither lower than nor equal to the last one is greater, so
                    // appending keeps the list sorted and unique.
                    if (Utilities.TypedValuesAreEqual(TheValue.Value, _InternalList[_InternalList.Count - 1].Value, _Owner.BaseOfType))
                    {
                        throw new ArgumentException("Enumeration value already in the list");
                    }

                    // The new value is not officialy lower than the last in the List : It's just added at the end of the list !
                    this._InternalList.Add(TheValue);

                    SubscribeToElementChangedEvent(TheValue);

                    RaiseEventOnElementChanged();

                }
            }
        }

        /// <summary>
        ///  This method insert a value into the EnumerationValuesList.
        /// </summary>
        /// <param name="TheValue">the ValueOfEnumerationDataType to insert.</param>
        public void Insert(ValueOfEnumerationDataType TheValue)
        {

            if (TheValue == null)
                throw new ArgumentNullException("TheValue", "TheValue can't be null");

            // Servitude
            if (_Owner.AttachedToLink.ReadOnly)
                throw new InvalidOperationException("The SymbolLink is ReadOnly");

            if (TheValue.Value == null ||
               string.IsNullOrWhiteSpace(TheValue.Name))
                throw new ArgumentNullException("TheValue", "ValueOfEnumerationDataType argument has an invalid alue or invalid Name!");

            // Normal
            int Pos;

            // The scan stops at the first item that is not lower than the new value, so Pos ends
            // as the insertion point that keeps ascending order. If every item is lower, Pos
            // equals Count and the value is appended. For example, with 1, 3 and 7, inserting 5
            // stops at 7 with Pos 2.
            for (Pos = 0; Pos < _InternalList.Count; Pos++)
            {
                // Value egal
                if (Utilities.TypedValuesAreEqual(TheValue.Value, _InternalList[Pos].Value, _Owner.BaseOfType))
                {
                    throw new ArgumentException("Enumeration value already in the list");
                }

                // Equality is checked before this, so reaching the break means the item is
                // strictly greater than the new value.
                if (!Utilities.TypedValue1IsLowerThanValue2(_InternalList[Pos].Value, TheValue.Value, _Owner.BaseOfType))
                    break;
            }


            // Items are only stored after all checks have passed, so a rejected value leaves the
            // list and its subscriptions unchanged.
            _InternalList.Insert(Pos, TheValue);

            SubscribeToElementChangedEvent(TheValue);

            RaiseEventOnElementChanged();
        }

        /// <summary>
        /// This remove an Item from the list.
        /// </summary>
        /// <param name="TheItem">The Item to remove.</param>
        public void Remove(ValueOfEnumerationDataType TheItem)
        {
            // Servitude
            if (_Owner.AttachedToLink.ReadOnly)
                throw new InvalidOperationException("The SymbolLink is ReadOnly");

            if (TheItem == null)
                throw new ArgumentNullException("TheItem", "ValueOfEnumerationDataType argument cannot be null!");

            // Removing an item that is not in the list does nothing and raises no event.
            if (_InternalList.Contains(TheItem))
            {
                UnsubscribeToElementChangedEvent(TheItem);

                _InternalList.Remove(TheItem);

                RaiseEventOnElementChanged();
            }
        }
        /// <summary>
        /// This remove an Item from the list based on it's position in the list.
        /// </summary>
        /// <param name="TheIndex">The Index of the item to remove 0 to N</param>
        public void RemoveAt(int TheIndex)
        {
            // Readonly Flag
            if (_Owner.AttachedToLink.ReadOnly)
                throw new InvalidOperationException("The SymbolLink is ReadOnly");

            // The indexer throws for an index outside 0 to Count - 1 before any unsubscribe or
            // removal happens.
            ValueOfEnumerationDataType ItemToRemove = _InternalList[TheIndex];

            UnsubscribeToElementChangedEvent(ItemToRemove);

            _InternalList.RemoveAt(TheIndex);

            RaiseEventOnElementChanged();

        }
        /// <summary>
        /// This clear the EnumerationValuesList. TheList is empty after the call to this method.
        /// </summary>
        public void Clear()
        {
            // Readonly Flag
            if (_Owner.AttachedToLink.ReadOnly)
                throw new InvalidOperationException("The SymbolLink is ReadOnly");

            // An empty list returns early, so clearing an empty list raises no change event.
            if (_InternalList.Count == 0)
                return;

            // Each item is detached before it is disposed, so its disposal does not report back
            // through this list.
            foreach (ValueOfEnumerationDataType item in _InternalList)
            {
                item.OnElementChanged -= RaiseEventOnElementChanged;

                item.Dispose();
            }

            _InternalList.Clear();

            // One event is raised for the whole clear, not one per item.
            RaiseEventOnElementChanged();
        }

        /// <summary>
        /// This method clear all the item in the list.
        /// </summary>
        public void Dispose()
        {
            // Unlike Clear, disposing skips the read-only check and raises no change event.
            if (_InternalList.Count == 0)
                return;

            foreach (ValueOfEnumerationDataType item in _InternalList)
            {
                item.OnElementChanged -= RaiseEventOnElementChanged;

                item.Dispose();
            }

            _InternalList.Clear();
        }
        #endregion public methods

        #region Clone
        /// <summary>
        /// Internal Method for Cloning a list.
        /// </summary>
        /// <param name="TheOwner">The EnumerationDataType Object.</param>
        internal void CloneFrom(EnumerationDataType TheOwner)
        {
            // Each item is cloned for this list's owner and goes through Add, so the copy is rebuilt
            // sorted, duplicates are rejected and the read-only rule of this list's owner applies.
            foreach (ValueOfEnumerationDataType item in TheOwner.Values)
            {
                // Create item.
                ValueOfEnumerationDataType valueToAdd = item.Clone(_Owner);
                this.Add(valueToAdd);
            }
        }
        #endregion Clone

        #region (Get)Hash(Code)...
        /// <summary>
        /// Items are taken in list order, so two lists with equal items in equal order give the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            Int32 H = 0;

            foreach (var item in _InternalList)
            {
                int i = item.GetHashCode();
                H = H + i ^ i;
            }

            return H;
        }
        public Boolean Equals(EnumerationValuesList With)
        {
            if (With == null)
                return false;
            else
            {
                // Lists of different length are never equal; with equal length, items must match
                // at every position.
                if (this._InternalList.Count != With._InternalList.Count)
                    return false;
                else
                {
                    for (Int32 i = 0; i < this._InternalList.Count; i++)
                    {
                        if (!this._InternalList[i].Equals(With._InternalList[i]))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
        }
        #endregion (Get)Hash(Code)...

        #region Internal methods

        /// <summary>
        /// Inside method to subscribe to the event.
        /// </summary>
        /// <param name="TheItem">The Item concerned by the subscription.</param>
        private void SubscribeToElementChangedEvent(ValueOfEnumerationDataType TheItem)
        {
            // Every item stored through Add, Insert or the indexer is subscribed here, and each
            // removal path unsubscribes it again, so an item never reports through a list it has
            // left.
            TheItem.OnElementChanged += RaiseEventOnElementChanged;
        }
        /// <summary>
        /// Inside method to unsubscribe to the event.
        /// </summary>
        /// <param name="TheItem">The Item concerned by the unsubscription.</param>
        private void UnsubscribeToElementChangedEvent(ValueOfEnumerationDataType TheItem)
        {
            TheItem.OnElementChanged -= RaiseEventOnElementChanged;
        }
        /// <summary>
        /// The event is raised without arguments, so listeners learn only that something changed,
        /// not what.
        /// </summary>
        private void RaiseEventOnElementChanged()
        {
            // Raise again the event.
            OnElementChanged?.Invoke();
        }
        #endregion Internal Methods

    }

}
