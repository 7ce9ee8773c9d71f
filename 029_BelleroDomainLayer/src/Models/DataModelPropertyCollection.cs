using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.DomainLayer.Models
{
    /// <summary>
    /// create a dictionary of the properties of global settings files
    /// </summary>
    /// <remarks>
    /// Edited properties are held in the contents; the defaults are used for any property that has not been edited.
    /// </remarks>
    internal sealed class DataModelPropertyCollection : IPropertyCollection, IValidatePropertyCollection
    {

        #region Private Define and Constructor
        private IEnumerable<IProperty> _defaults;
        private readonly PropertyCollectionCore _contents;

        /// <summary>
        /// construct the initial object from a list of Properties
        /// </summary>
        /// <param name="defaults">The defaults list of properties to be used</param>
        public DataModelPropertyCollection(IEnumerable<IProperty> defaults)
        {
            // The defaults are kept as given; the count, the setter and the enumerator all rely on
            // every lookup name being present there.
            _defaults = defaults;
            _contents = new PropertyCollectionCore(false);
            _contents.CollectionChanged += OnCollectionChanged;
            _contents.PropertyChanged += OnPropertyChanged;
            _contents.NotifyError += OnNotifyError;
            // Runs last so that the CheckAndClone delegates can capture this fully wired instance.
            RefreshDefaults();
        }

        #endregion

        #region IPropertyCollection Interface
        public IEnumerable<IProperty> GlobalDefaults { get; set; } = new List<IProperty>();
        #endregion
        /// <summary>
        /// Raises the default value updated event for the given property
        /// </summary>
        public IProperty UpdateDefaults(IProperty property)
        {
            DefaultValueUpdatedEvent?.Invoke(this, new PropertyValueChangedEventArgs(property.Name, property));

            return property;
        }

        /// <summary>
        /// Get the property (value) for the Name lookup... does this by searching the collection with a Linq FirstOrDefault property
        /// and getting the property value. If the lookup is not found then NULL is returned
        /// </summary>
        /// <param name="lookup">The name of the property to lookup in the collection</param>
        /// <returns></returns>
        public object this[string lookup]
        {
            get
            {
                // When no property has the name, ToData receives null and the getter returns null.
                return this.FirstOrDefault(x => x.Name == lookup).ToData();
            }
            set
            {
                // Names missing from the defaults are ignored, so the collection never holds a
                // property without a default.
                var defaultProp = _defaults.FirstOrDefault(x => x.Name == lookup);
                if (defaultProp == null) return;

                var collectionProp = _contents.FirstOrDefault(x => x.Name == lookup);
                if (collectionProp != null)
                {
                    // The value is written before the comparison with the default, so the removed
                    // property still carries the final value when it is announced.
                    collectionProp.SetData(value);

                    if (defaultProp.IsSame(value))
                    {
                        // Setting a value equal to the default drops the edit, and lookups then
                        // fall back to the default property.
                        _contents.Remove(collectionProp);
                        collectionProp.RaiseDefaultUpdated(defaultProp);
                    }
                }
                else if (!defaultProp.IsSame(value))
                {
                    // The edit is a clone so that changing it never changes the shared default
                    // instance.
                    var newProperty = defaultProp.Clone();
                    _contents.Add(newProperty);
                    // The event fires after the clone is added but before it gets the value, so
                    // listeners see it while it still holds the default data.
                    defaultProp.RaiseDefaultUpdated(newProperty);
                    newProperty.SetData(value);
                    // Marked after SetData; only stored edits ever have IsDefault false.
                    newProperty.IsDefault = false;
                }
            }
        }

        #region ICollection Interface
        /// <summary>
        /// since we are fixed to a set of defaults we use count on that list
        /// </summary>
        public int Count => _defaults.Count();

        /// <summary>
        /// accessor for the defaults list of properties
        /// </summary>
        public IEnumerable<IProperty> Defaults { get { return _defaults; } set { } }

        /// <summary>
        /// The first error level of the collection
        /// </summary>
        public ErrorLevels FirstErrorLevel
        {
            get
            {
                return ErrorLevels.Error;
            }
        }

        /// <summary>
        /// the collection is fixed to the set of defaults so it reports as read only
        /// </summary>
        public bool IsReadOnly => true;

        public void Add(IProperty item)
        {
            // Goes through the indexer, so an item whose name has no default is dropped, and one
            // equal to its default removes any edit.
            this[item.Name] = item.Value;
        }

        public void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
        {
            (GetPropertyObject() as IValidate)?.AddError(propertyName, feedbackItems);
        }

        /// <summary>
        /// removes all properties from the contents, but keeps the defaults and therefore 
        /// does not eliminate the concept of default values
        /// </summary>
        public void Clear()
        {
            _contents.Clear();
        }

        public void Dispose()
        {
            // Both lists are cleared so that the delegates set in RefreshDefaults no longer hold a
            // reference to this collection.
            foreach (var item in _contents.Concat(_defaults))
            {
                item.CheckAndClone = null;
            }

            _contents.CollectionChanged -= OnCollectionChanged;
            _contents.PropertyChanged -= OnPropertyChanged;
            _contents.NotifyError -= OnNotifyError;

            _contents.Dispose();
        }

        /// <summary>
        /// determines if the item is contained in the contents
        /// </summary>
        /// <param name="item">the item to query</param>
        /// <returns>If the item is in the collection</returns>
        public bool Contains(IProperty item)
        {
            // Matches by name only; any property with a default name counts as contained, whether
            // edited or not.
            return this.Any(x => x.Name == item.Name);
        }
        /// <summary>
        /// copies the contents into an array
        /// </summary>
        /// <param name="array">the array to copy to</param>
        /// <param name="arrayIndex">the array index to copy to</param>
        public void CopyTo(IProperty[] array, int arrayIndex)
        {
            foreach (var item in this.Select((p, i) => new { p, i }))
            {
                // Copying stops silently when the array is full; no exception is thrown.
                if (arrayIndex + item.i >= array.Length) return;
                array[arrayIndex + item.i] = item.p;
            }
        }

        /// <summary>
        /// removes the given item from the contents
        /// </summary>
        /// <param name="item">the item to remove</param>
        /// <returns>If the removal is successful</returns>
        public bool Remove(IProperty item)
        {
            // Only edits can be removed; removing an edit makes lookups return the default again,
            // and removing a default has no effect.
            return _contents.Remove(item);
        }
        #endregion

        #region IEnumerable Region
        public IEnumerator<IProperty> GetEnumerator()
        {
            // Edits are yielded first, then the defaults that have no edit, so each name appears
            // exactly once.
            foreach (var prop in _contents)
                yield return prop;
            foreach (var prop in _defaults.Where(d => !_contents.Any(c => c.Name == d.Name)))
                yield return prop;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region custom event hookups
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler<PropertyValueChangedEventArgs> DefaultValueUpdatedEvent;
        public event EventHandler<ErrorIdentifierArgs> NotifyError;

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        private void OnNotifyError(object sender, ErrorIdentifierArgs e)
        {
            NotifyError?.Invoke(sender, e);
        }
        #endregion

        #region Custom Functions
        /// <summary>
        /// Get the default property with the given name
        /// </summary>
        /// <param name="name">property name</param>
        /// <returns>IProperty</returns>
        public IProperty GetDefaultProperty(string name)
        {
            return _defaults.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Get the edited properties
        /// </summary>
        /// <returns>A collection of edited properties</returns>
        public IEnumerable<IProperty> GetEditedProperties() => _contents;

        public IEnumerable<IFeedbackItem> GetErrors()
        {
            return new List<IFeedbackItem>();
        }

        public void RefreshDefaults()
        {
            foreach (var item in _contents.Concat(_defaults))
            {
                // The name is read before the indexer is set, because setting may remove p from
                // the contents; the lookup then returns the edit or the default now in force.
                item.CheckAndClone = (p, v) => { var s = p.Name; this[p.Name] = v; return this.FirstOrDefault(x => x.Name == s); };
            }
        }

        public void Synchronize()
        {
            this.SynchronizeProperty();
        }

        #endregion

        #region INotifyPropertyChanged Interface
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        #endregion

        #region IValidatePropertyCollection
        /// <summary>
        /// Property object model... no support for the validation interface in other models... 
        /// </summary>
        public Func<IPropertyObject> GetPropertyObject
        {
            // Passed straight through, so the contents and this collection always share the same
            // factory.
            get => _contents.GetPropertyObject;
            set => _contents.GetPropertyObject = value;
        }

        /// <summary>
        /// The properties of the collection that can be validated
        /// </summary>
        public IEnumerable<IValidate> ValidateTargets => this.OfType<IValidate>();

        #endregion
    }
}
