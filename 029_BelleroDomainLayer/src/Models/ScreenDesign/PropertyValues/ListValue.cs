/*
 * Holds an ordered list of rows, each a collection value whose children are properties, and keeps
 * the rows wired to this list. Rows added through the constructor, the indexer, Add(IProperty) or
 * IncreaseCount have their PropertyChanged re-raised here, and error notifications from their
 * bindable properties are forwarded through NotifyError. RemoveAt, DecreaseCount, Remove and Clear
 * undo this wiring to different degrees. Setting Count grows the list by cloning the first row or
 * shrinks it from the end, then raises Value changes, collection-change notifications and binding
 * events on a publisher shared by all instances. GetSaveDictionary flattens the rows, with an
 * optional sort order, for saving.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.DomainLayer.Services;
    using Bellero.SharedInterfaces.Interfaces;

    using ErrorIdentifierArgs = Bellero.SharedInterfaces.Events.ErrorIdentifierArgs;

    [Serializable]
    public class ListValue : IListProperty, IEnumerable<IPropertyCollectionValue>, INotifyCollectionChanged, IPropertyValue, IDictionarySerializer, INotifyPropertyChanged, IEquatable<ListValue>, IDisposable
    {
        #region Fields
        /// <summary>
        /// Shared by every instance and filled lazily by Publisher on first use.
        /// </summary>
        protected static IEventPublisher _eventPublisher;
        /// <summary>
        /// The constructor that takes a list stores the caller's list itself, so later changes here
        /// also show up in that list.
        /// </summary>
        protected IList<IPropertyCollectionValue> _contents;
        /// <summary>
        /// Shared by every instance and filled lazily by Factory on first use.
        /// </summary>
        private static IPropertyFactory _factory;
        /// <summary>
        /// Saved under "SubType". The list constructor defaults it to Type ("List") when no subtype
        /// is given, while the parameterless constructor leaves it empty.
        /// </summary>
        private string _subType = "";
        private bool disposedValue = false; // 중복 호출을 검색하려면
        private string _type;
        #endregion Fields

        #region Constructors and Destructors
        /// <summary>
        /// Leaves Type empty rather than "List" and adds no rows, so nothing is subscribed.
        /// </summary>
        public ListValue()
        {
            Type = string.Empty;
            _contents = new List<IPropertyCollectionValue>();
        }

        /// <summary>
        /// Throws on a null list and skips null entries. Each row's property changes are re-raised
        /// here, and its bindable properties are subscribed for error forwarding.
        /// </summary>
        public ListValue(IList<IPropertyCollectionValue> list, string subtype = null)
        {
            if (list == null)
            {
                throw new ArgumentNullException();
            }

            _contents = list;
            foreach (var item in _contents)
            {
                if (item == null)
                    continue;

                item.PropertyChanged += this.OnItemPropertyChanged;
                SubscribePropertyValidationMethods(item);
            }

            this.Type = "List";
            // Example: new ListValue(rows) gets SubType "List", while Clone passes the current
            // _subType along so it survives copying.
            _subType = subtype ?? Type;
        }
        #endregion

        #region Public Events
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [field: NonSerialized]
        public event EventHandler<ErrorIdentifierArgs> NotifyError;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties
        private Func<IPropertyObject> _getPropertyObjectFunc;
        /// <summary>
        /// The getter never returns null. When nothing is set it hands out a function that yields
        /// null.
        /// </summary>
        public Func<IPropertyObject> GetPropertyObject
        {
            get
            {
                if(_getPropertyObjectFunc != null)
                    return _getPropertyObjectFunc;
                else
                    return () => null;
            }

            set
            {
                // Pushes the new function down to the direct bindable children of every row.
                // Properties subscribed earlier through SubscribePropertyForError keep the
                // delegate they captured at that time.
                _getPropertyObjectFunc = value;

                foreach(var valueItem in _contents)
                {
                    foreach(var childItem in valueItem)
                    {
                        if(childItem is IBindableProperty bindableProperty)
                        {
                            bindableProperty.GetPropertyObject = value;
                        }
                    }
                }
            }
        }

        public IEnumerable<IProperty> Children
        {
            // Flattens the children of all rows, row by row in list order.
            get { return this.Contents.SelectMany(x => x.Children); }
        }

        public IEnumerable<IPropertyCollectionValue> Contents
        {
            get { return this._contents; }
        }

        public virtual int Count
        {
            get { return this._contents.Count; }
            // Zero or a negative value is treated as the current count, so it changes nothing.
            // Otherwise the difference goes to ChangeCount. Example: with 3 rows, Count = 5 gives
            // ChangeCount(2) and Count = 1 gives ChangeCount(-2).
            set
            {
                if (value <= 0) value = _contents.Count;

                if (value == _contents.Count) return;

                if (Owner?.IsDefault ?? false) //이부분은 기본값 설정될때를 핸들링해줌
                {
                    if (Owner is IPropertyExt propOwner && Owner.CheckAndClone != null)
                    {
                        // While the owner is still a default, the owner is cloned and the new
                        // count is applied to the clone's ListValue, leaving this instance
                        // unchanged. If the clone holds no ListValue, the change falls through to
                        // this instance.
                        var prop = Owner.CheckAndClone(Owner, null);
                        propOwner.RaiseDefaultUpdateEvent(prop);

                        if (prop?.Value is ListValue listValue)
                        {
                            Owner.IsDefault = false;
                            listValue.Count = value;

                            return;
                        }
                    }
                }

                var increasedCount = value - _contents.Count;

                this.ChangeCount(increasedCount);
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value.ToString();
            }
        }

        /// <summary>
        /// Resolved from DomainServiceLocator on first access and cached in a static field shared
        /// by all instances.
        /// </summary>
        protected static IPropertyFactory Factory
        {
            get
            {
                return _factory ?? (_factory = DomainServiceLocator.Default.Resolve<IPropertyFactory>());
            }
        }

        /// <summary>
        /// Resolved from DomainServiceLocator on first access and cached, like Factory.
        /// IncreaseCount and DecreaseCount publish their binding events through it.
        /// </summary>
        protected static IEventPublisher Publisher
        {
            get
            {
                return _eventPublisher ?? (_eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>());
            }
        }

        /// <summary>
        /// An index at or past the end returns silently with no events. On success, listeners get a
        /// Remove notification with the removed row and its index, then a Value change.
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            var removedItem = RemoveItemAtIndex(index);
            if (removedItem == null)
                return;

            OnCollectionChanged(NotifyCollectionChangedAction.Remove, removedItem, index);
            this.OnPropertyChanged("Value");
        }

        /// <summary>
        /// Detaches the row from this list and disposes it, but still returns it so callers can
        /// report it in notifications. Unsubscribing errors also gives each of its bindable
        /// properties a low-level Deleted error.
        /// </summary>
        protected IPropertyCollectionValue RemoveItemAtIndex(int index)
        {
            var collection = _contents;
            if(collection == null || collection.Count <= index)
            {
                return null;
            }

            var removedItem = collection[index];
            collection.RemoveAt(index);
            removedItem.PropertyChanged -= this.OnItemPropertyChanged;
            UnsubscribePropertyValidationMethods(removedItem);
            removedItem.Dispose();

            return removedItem;
        }

        public IPropertyCollectionValue this[int index]
        {
            get
            {
                // Out-of-range reads give null instead of throwing.
                if (_contents.Count <= index || index < 0) return null;

                return _contents[index];
            }
            // An index inside the range replaces the entry; an index at or past the end adds it at
            // the end; a negative index is ignored. The new entry is wired like an added one.
            set
            {
                if (0 <= index && index < _contents.Count)
                {
                    // The setter raises neither CollectionChanged nor PropertyChanged.
                    _contents[index] = value;
                    value.PropertyChanged += this.OnItemPropertyChanged;
                    SubscribePropertyValidationMethods(value);
                }
                else if(index >= _contents.Count)
                {
                    _contents.Add(value);
                    value.PropertyChanged += this.OnItemPropertyChanged;
                    SubscribePropertyValidationMethods(value);
                }
            }
        }

        /// <summary>
        /// Found by going from the first child of the first row up through its ancestors to the
        /// nearest property typed "List" or "StructList". It is null when the list is empty, the
        /// first row has no children or no such ancestor exists.
        /// </summary>
        protected IProperty Owner 
        {
            get
            {
                IPropertyValue content = this._contents.FirstOrDefault();
                if(content == null)
                    return null;

                var firstOne = content.Children.FirstOrDefault();
                if(firstOne == null)
                    return null;

                var ancestors = firstOne.Ancestors();
                if(ancestors == null)
                    return null;

                return ancestors.FirstOrDefault(x => x.Type == "List" || x.Type == "StructList");
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Only the item's Value is stored, and only when it is a collection value; any other value
        /// is ignored. A Value change is raised after the row is wired.
        /// </summary>
        public void Add(IProperty item)
        {
            var value = item.Value as IPropertyCollectionValue;
            if (value == null)
                return;

            _contents.Add(value);
            SubscribePropertyValidationMethods(value);
            value.PropertyChanged += OnItemPropertyChanged;
            this.OnPropertyChanged("Value");
        }

        /// <summary>
        /// Only subscribes the row's bindable properties for error forwarding. It neither re-raises
        /// the row's property changes nor raises any event.
        /// </summary>
        public void Add(IPropertyCollectionValue value)
        {
            _contents.Add(value);
            foreach(var item in value)
            {
                SubscribePropertyForError(item as IBindableProperty);
            }
        }

        /// <summary>
        /// Each row's bindable properties get the Deleted error and are unsubscribed, then the row
        /// is detached and disposed. The list is emptied without any change notification.
        /// </summary>
        public virtual void Clear()
        {
            if(_contents != null)
            {
                foreach(var item in _contents)
                {
                    foreach(var child in item)
                    {
                        UnsubscribePropertyForError(child as IBindableProperty);
                    }
                    item.PropertyChanged -= this.OnItemPropertyChanged;
                    item.Dispose();
                }

                _contents?.Clear();
            }
        }

        /// <summary>
        /// Each row is cloned and the copies go through the list constructor, so they are wired to
        /// the new instance. The subtype is kept, but GetPropertyObject is not carried over.
        /// </summary>
        public virtual IPropertyValue Clone()
        {
            var contents = new List<IPropertyCollectionValue>();
            foreach(var content in this.Contents)
            {
                contents.Add(content.Clone() as IPropertyCollectionValue);
            }

            var clone = new ListValue(contents, _subType);

            return clone;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #region IEquatable<ListValue>Members

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ListValue);
        }

        /// <summary>
        /// Two lists are equal when they have the same count and their rows match pairwise in order
        /// by IsSame.
        /// </summary>
        public bool Equals(ListValue other)
        {
            if (other == null)
                return false;

            if (this.Count != other.Count)
                return false;

            for (int i = 0; i < this.Count; ++i)
            {
                if (this[i].IsSame(other[i]) == false)
                    return false;
            }

            return true;
        }

        #endregion

        public IEnumerator<IPropertyCollectionValue> GetEnumerator()
        {
            // Reads the count and the element by index at every step, so it works on the live list
            // rather than a snapshot.
            for (var i = 0; i < this._contents.Count; ++i) 
                yield return this._contents[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// XOR of the row hashes, which ignores order; an empty list gives 0.
        /// </summary>
        public override int GetHashCode()
        {
            return
                     this.Aggregate(0, (accum, v) => accum ^ v.GetHashCode());
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            var valueList = new List<object>();
            foreach (var component in _contents)
            {
                // A null row is saved as an empty dictionary so that later rows keep their
                // positions.
                if (component == null)
                {
                    valueList.Add(new Dictionary<string, object>());
                    continue;
                }
                valueList.Add(component.GetSaveDictionary() as IDictionary<string, object>);
            }

            var dict = new Dictionary<string, object>()
            {
                { "SubType", _subType },
                { "Value", valueList },
            };

            var owner = Owner as ISortableProperty;
            if(owner != null && owner.Sortable)
            {
                // For a sortable owner, each row's sort index is parsed from the name of the
                // property that holds the row, such as the "Struct" property named by index in
                // CreateIncreasedItems. A name that is not a number gives 0. Example: rows held by
                // "0", "2" and "1" save Sort = [0, 2, 1].
                var collection = this._contents
                                    .Select(x => 
                                    {
                                        var itemName = x.Children.First().Parent.Name; //전체 입력이면 순서인덱스로 들어가므로 원본 index순서가 맞는다.
                                        int sortIndex = 0;
                                        int.TryParse(itemName, out sortIndex);
                                        return (object)sortIndex;
                                    });
                dict.Add("Sort", collection.ToList());
            }

            return dict;
        }

        /// <summary>
        /// Only removes the row and unsubscribes its bindable properties, adding the Deleted error.
        /// The row is not disposed, its property changes stay hooked, and no event is raised.
        /// </summary>
        public void Remove(IPropertyCollectionValue value)
        {
            _contents.Remove(value);
            foreach (var item in value)
            {
                UnsubscribePropertyForError(item as IBindableProperty);
            }
        }

        /// <summary>
        /// Rebuilds the bindings of every child of every row and of all their descendants.
        /// </summary>
        public void SetBindingForChildren()
        {
            foreach (var item in Children)
            {
                this.SetBindingForAllProperties(item);
            }
        }

        /// <summary>
        /// The sign of the difference picks the direction. A difference of zero reaches
        /// IncreaseCount(0), which adds nothing and returns before raising events.
        /// </summary>
        protected void ChangeCount(int sub)
        {
            if (sub < 0)
            {
                this.DecreaseCount(Math.Abs(sub));
                return;
            }

            this.IncreaseCount(sub);
        }

        /// <summary>
        /// An iterator that clones the first row, so startindex is read only when IncreaseCount
        /// begins enumerating, before any new row is appended. Each clone is wrapped in a new
        /// "Struct" property under the first row's grandparent, and its children are re-parented to
        /// that property. Example: with 2 rows and count 2 the new names are "2" and "3", or "3"
        /// and "4" when the grandparent is named "Channels".
        /// </summary>
        protected virtual IEnumerable<IPropertyCollectionValue> CreateIncreasedItems(int count)
        {
            var startindex = this._contents.Count;
            var first = this._contents.First();
            var root = ((IPropertyValue)first)?.Children?.FirstOrDefault()?.Parent?.Parent;
            for (var index = startindex; index < startindex + count; ++index)
            {
                var clone = first.Clone() as IPropertyCollectionValue;
                var property = new Property(root != null && root.Name.Equals("Channels") ? (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) : index.ToString(System.Globalization.CultureInfo.InvariantCulture));
                property.Type = "Struct";
                property.Parent = root;
                property.Value = clone;

                foreach (var prop in clone.Children)
                {
                    prop.Parent = property;
                }

                yield return clone;
            }
        }

        /// <summary>
        /// Removes rows from the end, last first, one per step.
        /// </summary>
        protected virtual void DecreaseCount(int sub)
        {
            var collection = _contents;
            if (sub <= 0 || collection == null)
                return;

            var isChangedContents = false;
            for (var i = 0; i < sub; ++i)
            {
                var removed = RemoveItemAtIndex(collection.Count - 1);
                if(removed != null)
                    isChangedContents = true;
            }

            if(isChangedContents == false)
                return;

            // Events are raised only if at least one row was removed. Several rows may go at once,
            // so a Reset is sent instead of a Remove.
            this.OnPropertyChanged("Value");

            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            Publisher?.Publish(new ListValueDecreaseCountBindingEvent(GetPropertyObject()));
        }

        /// <summary>
        /// disposedValue makes repeated calls do nothing. Rows are cleared only when disposing is
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if( !disposedValue )
            {
                if( disposing )
                {
                    Clear();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// For each new row, every inner property is subscribed for error forwarding, its bindings
        /// are rebuilt, and IsDefault is set by comparing its value with the default from the
        /// property object. The row is hooked for property changes before it is appended.
        /// </summary>
        protected virtual void IncreaseCount(int sub)
        {
            var newItems = this.CreateIncreasedItems(sub);
            var oldCount = _contents.Count;
            foreach (var item in newItems)
            {
                foreach (var innerProperty in item)
                {
                    var property = innerProperty as IBindableProperty;
                    SubscribePropertyForError(property);
                    SetBindingForAllProperties(innerProperty);
                    var defaultValue = property?.GetPropertyObject?.Invoke()?.DefaultOf(innerProperty);
                    // IsDefault ends up false when there is no property object, no default, or no
                    // value to compare.
                    innerProperty.IsDefault = innerProperty.Value?.IsSame(defaultValue?.Value) ?? false;
                }
                item.PropertyChanged += this.OnItemPropertyChanged;
                _contents.Add(item);
            }

            // The count is taken from the list itself, so the events below report only rows that
            // were actually appended.
            var increasedCount = _contents.Count - oldCount;
            if(increasedCount <= 0)
                return;

            // GetRange is used when the storage is a List; any other IList falls back to Skip.
            var increasedItems = (_contents as List<IPropertyCollectionValue>)?.GetRange(oldCount, increasedCount)
                                                ?? _contents.Skip(oldCount).ToList();

            this.OnPropertyChanged("Value");

            // Example: with 3 rows and sub = 2, one Add notification carries the two new rows with
            // starting index 3.
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, increasedItems, oldCount));

            Publisher?.Publish(new ListValueIncreaseCountBindingEvent(GetPropertyObject()));
        }

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction act, object item, int index)
        {
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(act, item, index));
        }

        /// <summary>
        /// Each row change is raised twice: once from this list with the original property name,
        /// and once with the changed property as sender and its full name, when the sender is a
        /// property.
        /// </summary>
        protected void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);

            if(sender is IProperty property)
            {
                this.PropertyChanged?.Invoke(property, new PropertyChangedEventArgs(property.GetFullName()));
            }
        }

        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Marking the property with a low-level Deleted error is how removed properties are
        /// flagged when they are unsubscribed.
        /// </summary>
        protected void OnUnsubscribePropertyForError(IBindableProperty property)
        {
            property.AddError(new ErrorIdentifier(ErrorLevels.Low, (int)ValidationMessageCode.Deleted));
        }

        protected void SetBindingForAllProperties(IProperty property)
        {
            this.SetBindingForCloneProperty(property);
            foreach (var childProperty in this.EnumerateAllChildProperties(property))
            {
                this.SetBindingForCloneProperty(childProperty);
            }
        }

        /// <summary>
        /// Only values that are bindings are handled. The element name has "[undefined]" removed, a
        /// binding dictionary is built from it, and a fresh binding is created through the target
        /// service. If no dictionary is produced, the old binding stays. Otherwise the value is
        /// cleared and the new binding is set, which takes effect only on Property instances.
        /// </summary>
        protected void SetBindingForCloneProperty(IProperty property)
        {
            var binding = property.Value as IBinding;
            if(binding == null)
                return;

            var elementName = binding.ElementName.Replace("[undefined]", string.Empty);
            var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            var bindingDictionary = BindingHelper.GetBindingDictionary(binding.Type, elementName, binding, targetService, false);

            if(bindingDictionary != null)
            {
                IBinding cloneBinding = targetService.BindingService.Create(binding.Type, bindingDictionary);
                property.Value = null;
                (property as Property)?.SetBinding(cloneBinding);
            }
        }

        /// <summary>
        /// Null is ignored. The property and all its bindable descendants forward their errors
        /// through NotifyError and receive the current GetPropertyObject delegate.
        /// </summary>
        protected void SubscribePropertyForError(IBindableProperty property)
        {
            if (property == null)
                return;

            property.NotifyError += this.Property_NotifyError;
            property.GetPropertyObject = this.GetPropertyObject;
            foreach (var childProperty in EnumerateAllChildProperties(property))
            {
                if (childProperty is IBindableProperty childBindableProperty)
                {
                    childBindableProperty.NotifyError += this.Property_NotifyError;
                    childBindableProperty.GetPropertyObject = this.GetPropertyObject;
                }
            }
        }

        /// <summary>
        /// Walks depth-first, yielding each child before its own descendants and skipping null
        /// children.
        /// </summary>
        private IEnumerable<IProperty> EnumerateAllChildProperties(IProperty property)
        {
            if (property.Children == null) yield break;

            foreach (var childProperty in property.Children)
            {
                if(childProperty == null) continue;
                yield return childProperty;
                foreach (var innerProperty in this.EnumerateAllChildProperties(childProperty))
                {
                    yield return innerProperty;
                }
            }
        }

        private void Property_NotifyError(object sender, ErrorIdentifierArgs e)
        {
            this.NotifyError?.Invoke(sender, e);
        }

        /// <summary>
        /// A row that is itself bindable is subscribed as a whole, which also covers its
        /// descendants. Otherwise each direct child is subscribed, and non-bindable children are
        /// skipped by the null check.
        /// </summary>
        private void SubscribePropertyValidationMethods(IPropertyCollectionValue propertyValue)
        {
            if (propertyValue is IBindableProperty bindable)
            {
                this.SubscribePropertyForError(bindable);
            }
            else if (propertyValue?.Children != null)
            {
                foreach (var child in propertyValue.Children)
                {
                    this.SubscribePropertyForError(child as IBindableProperty);
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribePropertyForError, but first adds the Deleted error to each property and
        /// clears its GetPropertyObject.
        /// </summary>
        private void UnsubscribePropertyForError(IBindableProperty property)
        {
            if (property == null)
                return;

            this.OnUnsubscribePropertyForError(property);

            property.NotifyError -= this.Property_NotifyError;
            property.GetPropertyObject = null;
            foreach (var childProperty in EnumerateAllChildProperties(property))
            {
                if (childProperty is IBindableProperty childBindableProperty)
                {
                    this.OnUnsubscribePropertyForError(childBindableProperty);

                    childBindableProperty.NotifyError -= this.Property_NotifyError;
                    childBindableProperty.GetPropertyObject = null;
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribePropertyValidationMethods: either the row itself or each of its direct
        /// children is unsubscribed.
        /// </summary>
        private void UnsubscribePropertyValidationMethods(IPropertyCollectionValue propertyValue)
        {
            if (propertyValue is IBindableProperty bindable)
            {
                this.UnsubscribePropertyForError(bindable);
            }
            else if (propertyValue?.Children != null)
            {
                foreach (var child in propertyValue.Children)
                {
                    this.UnsubscribePropertyForError(child as IBindableProperty);
                }
            }
        }
        #endregion
    }
}
