/*
 * Represents a two-sided range as four integer properties, LhsOperator, LhsValue, RhsOperator and
 * RhsValue, stored by name in a property collection that it wraps. Reads and writes go through the
 * collection's indexer, saving and enumeration delegate to it, and change events from the
 * collection are raised again from this object. SynchronizeRangeValue adds missing entries to a
 * raw list of property dictionaries so that all four names are present. Dispose detaches from the
 * collection.
 */
using System.Collections;
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    public sealed class RangeValue : IPropertyValue, IDictionarySerializer, IRangeValue, IEquatable<RangeValue>, IDisposable, IEnumerable<IProperty>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Replaced by the constructor's argument. The constructor then subscribes to that
        /// collection's change events, and Dispose removes the subscription.
        /// </summary>
        IPropertyCollectionValue _props = new PropertyCollectionCore(false);

        public RangeValue(IPropertyCollectionValue props)
        {
            _props = props;
            _props.PropertyChanged += OnItemPropertyChanged;
        }

        public IEnumerable<IProperty> Children => _props;

        public int LeftOperator
        {
            get
            {
                // The cast unboxes, so the stored object must be a boxed int; any other numeric
                // type throws InvalidCastException. The other three properties follow the same
                // rule.
                return (int) _props["LhsOperator"];
            }
            set
            {
                _props["LhsOperator"] = value;
            }
        }

        public int LeftValue
        {
            get
            {
                return (int) _props["LhsValue"];
            }
            set
            {
                _props["LhsValue"] = value;
            }
        }

        public int RightOperator
        {
            get
            {
                return (int) _props["RhsOperator"];
            }
            set
            {
                _props["RhsOperator"] = value;
            }
        }

        public int RightValue
        {
            get
            {
                return (int) _props["RhsValue"];
            }
            set
            {
                _props["RhsValue"] = value;
            }
        }

        public void Add(IProperty item)
        {
            _props.Add(item);
        }

        public IPropertyValue Clone()
        {
            // Wraps the collection's clone in a new RangeValue, which subscribes to the clone's
            // events.
            return new RangeValue(_props.Clone() as IPropertyCollectionValue);
        }

        public void Dispose()
        {
            // A second call returns here, because the first call sets _props to null.
            if (_props == null) return;

            _props.Clear();
            _props.PropertyChanged -= OnItemPropertyChanged;
            _props = null;
        }

        #region Equals

        public bool Equals(RangeValue other)
        {
            return other != null && LeftValue == other.LeftValue && LeftOperator == other.LeftOperator
                   && RightOperator == other.RightOperator && RightValue == other.RightValue;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RangeValue);
        }

        #endregion

        public IEnumerator<IProperty> GetEnumerator()
        {
            return _props.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override int GetHashCode()
        {
            // Example: LeftValue 5, LeftOperator 1, RightOperator 2 and RightValue 10 give 5 ^ 1 ^
            // 2 ^ 10 = 12. Ranges that Equals finds equal share a hash, because both use the same
            // four numbers.
            return LeftValue ^ LeftOperator ^ RightOperator ^ RightValue;
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return _props.GetSaveDictionary();
        }

        /// <summary>
        /// Appends an entry with Type "Int" and Value 0 for each of the four names that is not yet
        /// present. The entries go into the caller's own list.
        /// </summary>
        public void SynchronizeRangeValue(ref IList<object> list)
        {
            CheckIfPropertyInfoPresent(ref list, "LhsValue");
            CheckIfPropertyInfoPresent(ref list, "LhsOperator");
            CheckIfPropertyInfoPresent(ref list, "RhsValue");
            CheckIfPropertyInfoPresent(ref list, "RhsOperator");
        }

        void CheckIfPropertyInfoPresent(ref IList<object> list, string name)
        {
            // A name counts as present when any value of any dictionary in the list equals it, not
            // only a "Name" value. Items that are not dictionaries are skipped.
            if (list.OfType<IDictionary<string, object>>().Any(x => x.Values.Contains(name)))
                return;

            var entry = new Dictionary<string, object> { { "Name", name }, { "Type", "Int" }, { "Value", 0 } };
            list.Add(entry);
        }

        void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raises the event twice: first from this object with the inner property name, then,
            // when the sender is an IProperty, with that property as sender and its full name from
            // GetFullName.
            OnPropertyChanged(e.PropertyName);
            var property = sender as IProperty;
            if (property != null)
                PropertyChanged?.Invoke(property, new PropertyChangedEventArgs(property.GetFullName()));
        }

        #region Private methods
        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
