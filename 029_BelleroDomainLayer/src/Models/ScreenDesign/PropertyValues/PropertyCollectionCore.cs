/*
 * Holds an ordered, observable list of IProperty items that serves as a property value, merges
 * same-named items on insert, and relays item events. Unless the reference-disable flag is set,
 * each added item's PropertyChanged is wired to this collection's PropertyChanged. For bindable
 * items and all their descendants, NotifyError is wired to this collection's NotifyError, and
 * GetPropertyObject is copied down to them; RemoveAt undoes that wiring. The string indexer splits
 * a lookup on '.' or ';' and resolves the path through the GetProperty extension, reading or
 * writing through an IValueContainer when the value is one. GetSaveDictionary turns items that are
 * not default into dictionaries for saving.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
	[Serializable]
	public sealed class PropertyCollectionCore : IPropertyCollectionValue, IEquatable<PropertyCollectionCore>
	{
		#region fields
		/// <summary>
		/// When true, no handlers are attached to or detached from the inner list or its items, so
		/// the collection only stores them.
		/// </summary>
		private bool _isReferenceDisable;
		private ObservableCollection<IProperty> properties;
		#endregion

		#region ctor
		public PropertyCollectionCore(bool isReferenceDisable = false)
		{
			_isReferenceDisable = isReferenceDisable;
			properties = new ObservableCollection<IProperty>();
			// The inner list's change events are forwarded only when references are enabled, so a
			// reference-disabled instance never raises CollectionChanged.
			if (!isReferenceDisable)
				properties.CollectionChanged += OnCollectionChanged;
		}

		public PropertyCollectionCore(IEnumerable<IProperty> props, bool isReferenceDisable = false) : this(isReferenceDisable)
		{
			if (props == null)
				return;

			// Items are appended straight to the inner list, bypassing InsertItem, so items
			// sharing a Name are all kept here rather than merged.
			foreach (var p in props)
			{
				if (!isReferenceDisable)
				{
					p.PropertyChanged += OnItemPropertyChanged;
					SubscribePropertyValidationMethods(p as IBindableProperty);
				}
				properties.Add(p);
			}
		}
		#endregion

		#region collection event
		[field: NonSerialized]
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		#endregion

		#region event
		/// <summary>
		/// Notify error to parent screen
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<ErrorIdentifierArgs> NotifyError;

		private void Property_NotifyError(object sender, ErrorIdentifierArgs e)
		{
			if (NotifyError != null)
				NotifyError(sender, e);
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region properties
		public IEnumerable<IProperty> Children { get { return properties; } }

		/// <summary>
		/// Returns 0 once Dispose has set the inner list to null.
		/// </summary>
		public int Count
		{
			get
			{
				if (properties == null)
					return 0;

				return properties.Count;
			}
		}

		/// <summary>
		/// Property parent object getter for resolving "[field name].Controls.[field value].[property name]"
		/// </summary>
		public Func<IPropertyObject> GetPropertyObject { get; set; }

		public bool IsReadOnly { get { return false; } }

		/// <summary>
		/// A lookup such as "A.B;C" is split into the path A, B, C; a path that resolves to nothing
		/// yields null on get and is ignored on set.
		/// </summary>
		public object this[string lookup]
		{
			get { return GetRequiredPropertyValue(lookup); }
			set { SetRequiredProperty(lookup, value); }
		}
			
		public IProperty this[int index]
		{
			get
			{
				return properties[index];
			}
		}

		private object GetRequiredPropertyValue(string lookup)
		{
			var pathes = lookup.Split(new char[] { '.', ';' });
			var p = this.GetProperty(pathes);
			if (p == null)
				return null;

			// When the value wraps raw data in an IValueContainer, the inner Data is returned
			// instead of the wrapper.
			var vc = p.Value as IValueContainer;
			return vc != null
				? vc.Data
				: p.Value;
		}

		private void SetRequiredProperty(string lookup, object value)
		{
			var pathes = lookup.Split(new char[] { '.', ';' });
			var target = this.GetProperty(pathes);
			if (target == null)
				return;

			// When the target supplies CheckAndClone, the write goes to the returned clone instead
			// of the original target; if the original is still default, RaiseDefaultUpdateEvent is
			// first called with the clone, for IPropertyExt targets only.
			if (target.CheckAndClone != null)
			{
				var clone = target.CheckAndClone(target, value as IPropertyValue);
				if (target.IsDefault)
					(target as IPropertyExt)?.RaiseDefaultUpdateEvent(clone);

				target = clone;
			}

			// A container value receives the raw value; otherwise the value is stored as an
			// IPropertyValue, and anything of another type is stored as null.
			var t = target.Value as IValueContainer;
			if (t != null)
				t.Data = value;
			else
				target.Value = value as IPropertyValue;
		}
		#endregion

		#region method
		public void Add(IProperty item)
		{
			// Appends at the end through InsertItem, so an item whose Name already exists is
			// merged into the existing entry instead of being added.
			InsertItem(this.Count, item);
		}

		public void Clear()
		{
			// Iterates over a snapshot because Remove changes the list; each item is unhooked
			// through Remove and then disposed if it implements IDisposable.
			foreach (var p in properties.ToList())
			{
				Remove(p);
				(p as IDisposable)?.Dispose();
			}

			properties.Clear();
				
			// With the getter cleared, items subscribed later receive a null GetPropertyObject
			// until it is set again.
			GetPropertyObject = null;
		}

		public IPropertyValue Clone()
		{
			if (properties == null)
				return null;

			// Each item is cloned, and the new collection has references enabled whatever this
			// instance's flag is; a disposed collection clones to null.
			return new PropertyCollectionCore(properties.Select(x => x.Clone()), false);
		}

		public bool Contains(IProperty item)
		{
			return properties.Contains(item);
		}

		public void CopyTo(IProperty[] array, int arrayIndex)
		{
			properties.CopyTo(array, arrayIndex);
		}

		public void Dispose()
		{
			if (properties == null)
				return;

			// After this, the inner list is null, so Count returns 0 and Clone returns null.
			Clear();
			properties = null;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PropertyCollectionCore);
		}

		public bool Equals(PropertyCollectionCore other)
		{
			if (other == null)
				return false;

			// Collections with equal counts are compared position by position: each pair must have
			// the same Type and values that are IsSame. Two disposed collections count as equal.
			if (Children != null && other.Children != null)
			{
				if (Count != other.Count)
					return false;
			}
			else if (Children == null && other.Children == null)
			{
				return true;
			}
			else
				return false;

			for (int i = 0; i < Count; i++)
			{
				if (this[i].Type != other[i].Type)
					return false;

				if (!this[i].Value.IsSame(other[i].Value))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the first item whose Name matches exactly, or null, typed as object.
		/// </summary>
		public object FindBy(string lookup)
		{
			return properties.FirstOrDefault(p => p.Name == lookup);
		}

		public IEnumerator<IProperty> GetEnumerator()
		{
			return properties?.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return properties.GetEnumerator();
		}

		public override int GetHashCode()
		{
			// XOR of the hash codes of all non-null values, so item order does not matter and
			// items with null values are ignored; an empty collection hashes to 0.
			return properties.Where(x => x.Value != null).Aggregate(0, (accum, p) => accum ^ p.Value.GetHashCode());
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			var result = new Dictionary<string, object>();
			var revalue = new List<object>();
			foreach (var p in properties)
			{
				// A default item is saved only if it or any descendant reached through Children is
				// not default.
				if (p.IsDefault)
				{
					var isDirty = p.DescendantsAndSelf(i => i.Children).Any(prop => prop.IsDefault == false);
					if (!(isDirty))
						continue;
				}

				var r = new Dictionary<string, object>();

				// Bindable and Hidden are written only when they differ from None and false.
				if (p.Bindable != SharedInterfaces.Defines.Bindable.None)
					r.Add("Bindable", p.Bindable);

				if (p.Hidden)
					r.Add("Hidden", p.Hidden);
				r.Add("Name", p.Name);
				r.Add("FullName", p.GetFullName());
				r.Add("Type", p.Type);
				var basetype = p.GetValueOrDefault("BaseType");
				if (basetype != null)
					r.Add("BaseType", basetype);

				// Items with a null Value are skipped even after passing the default check. The
				// metadata is merged with the value's own save dictionary, and ToDictionary throws
				// if that dictionary repeats a key such as Name or Type.
				if (p.Value != null)
				{
					revalue.Add(r.Concat(p.Value.GetSaveDictionary()).ToDictionary(x => x.Key, x => x.Value));
				}
			}
			// The result always has a single "Value" key, whose list is empty when no item
			// qualified.
			result.Add("Value", revalue);
			return result;
		}

		/// <summary>
		/// (프로퍼티의 계층구조상)부모로부터 현 프로퍼티(item)의 삭제를 결정한다.
		/// 본 클래스 외부에서는 프로퍼티의 삭제를 본 클래스를 경유해서 수행한다.
		/// </summary>
		public bool Remove(IProperty item)
		{
			if (item == null)
				return false;

			int index = this.properties.IndexOf(item);
			if (index != -1)
			{
				RemoveAt(index);
				return true;
			}
			return false;
		}

		/// <summary>
		/// (프로퍼티의 계층구조상)부모로부터 index 번째 위치한 프로퍼티의 삭제를 수행한다.
		/// 본 클래스 외부에서는 프로퍼티의 삭제를 본 클래스를 경유해서 수행한다.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			// Out-of-range indexes are ignored instead of throwing.
			if (index < 0 || index >= Count)
				return;

			if (!_isReferenceDisable)
				this[index].PropertyChanged -= OnItemPropertyChanged;

			// NotifyError is unhooked from the item and every descendant, while PropertyChanged
			// was attached only to the top-level item.
			var itemToRemove = this[index] as IBindableProperty;
			if (!_isReferenceDisable && itemToRemove != null)
			{
				itemToRemove.NotifyError -= Property_NotifyError;
				//remove subscribe for every child
				if (itemToRemove.Children != null && itemToRemove.Children.Any())
				{
					foreach (var child in GetAllChildProperties(itemToRemove))
					{
						var property = child as IBindableProperty;
						if (property != null)
							property.NotifyError -= Property_NotifyError;
					}
				}
			}

			properties.RemoveAt(index);
		}

		/// <summary>
		///  recursive search for every child
		/// </summary>
		private IEnumerable<IProperty> GetAllChildProperties(IProperty property)
		{
			// Builds a depth-first, pre-order list in which each non-null child is followed by all
			// its descendants; null children and their subtrees are skipped.
			var nested = new List<IProperty>();
			if (property.Children != null && property.Children.Any())
			{
				foreach (var child in property.Children)
				{
					if (child != null)
					{
						nested.Add(child);
						nested.AddRange(GetAllChildProperties(child));
					}
				}
			}
			return nested;
		}

		/// <summary>
		/// (프로퍼티의 계층구조상)부모로의 프로퍼티 삽입을 수행
		/// 본 클래스 외부에서는 프로퍼티의 삽입를 본 클래스를 경유해서 수행해야 한다.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		private void InsertItem(int index, IProperty item)
		{

			// An item whose Name matches an existing entry is not inserted and index is ignored;
			// its value, Type and Hidden are copied onto the existing entry instead.
			var IsExist = properties.FirstOrDefault(x => x.Name == item.Name);
			if (IsExist != null)
			{
				#region for control
				if (item.Value != null)
				{
					#region Union properties(if collection part is different)

					// When the old and new values are different property collections, children
					// found only in the old one are moved into the new one; for example, old
					// {A,B,C} and new {A} leave the new collection holding {A,B,C}.
					var fromCollection = IsExist.Value as IPropertyCollectionValue;
					var toCollection = item.Value as IPropertyCollectionValue;
					// new collection with new name 
					if (fromCollection != null && toCollection != null && fromCollection != toCollection)
					{
						// 차집합
						var difference = fromCollection.Select(x => x.Name).Except(toCollection.Select(x => x.Name)).ToArray();
						for (int i = 0; i < difference.Length; i++)
						{
							var name = difference[i];
							var toPropcollection = toCollection as IPropertyValue;
							var childContol = fromCollection.First(x => x.Name == name);
							(fromCollection as ICollection<IProperty>)?.Remove(childContol);
							toPropcollection.Add(childContol);
						}

						#region set isdefault

						// apply isdefault from origin to every target
						foreach (var touch in fromCollection)
						{
							// For each name still in the old collection, the matching new item
							// takes the old IsDefault flag when their values are Equal.
							var dst_child = touch;
							var findProperty = toCollection.FirstOrDefault(x => x.Name == dst_child.Name);
							if (findProperty != null && findProperty.Value != null && findProperty.Value.Equals(dst_child.Value))
							{
								findProperty.IsDefault = dst_child.IsDefault;
							}
						}

						#endregion

						// The old collection is disposed only after its children have been moved,
						// and is then replaced by the new one.
						fromCollection.Dispose();
						IsExist.Value = toCollection;
					}
					else
						IsExist.Value = item.Value;

					#endregion
				}
				#endregion
				IsExist.Type = item.Type;
				IsExist.Hidden = item.Hidden;

				// Re-subscribing the existing entry reaches any descendants brought in by the
				// merged value.
				if (!_isReferenceDisable)
					SubscribePropertyValidationMethods(IsExist as IBindableProperty);

				return;
			}

			if (!_isReferenceDisable)
			{
				item.PropertyChanged += OnItemPropertyChanged;
				SubscribePropertyValidationMethods(item as IBindableProperty);
			}
			// Insert raises the inner list's CollectionChanged, which OnCollectionChanged
			// re-raises with this collection as sender.
			properties.Insert(index, item);
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (CollectionChanged != null)
				CollectionChanged(this, e);
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The item that changed, not this collection, is passed on as sender.
			if (PropertyChanged != null)
				PropertyChanged(sender, e);
		}
		#endregion

		#region private
		private void SubscribePropertyValidationMethods(IBindableProperty property)
		{
			if (property == null)
				return;

			// Removing before adding keeps exactly one subscription when the same property is
			// subscribed repeatedly, as happens when InsertItem merges.
			property.NotifyError -= Property_NotifyError;
			property.NotifyError += Property_NotifyError;
			// The getter is copied at this moment, so changing this collection's GetPropertyObject
			// later does not reach items already subscribed.
			property.GetPropertyObject = this.GetPropertyObject;

			if (property.Children != null && property.Children.Any())
			{

				foreach (var child in GetAllChildProperties(property))
				{
					var childItem = child as IBindableProperty;
					if (childItem == null)
						continue;

					childItem.NotifyError -= Property_NotifyError;
					childItem.NotifyError += Property_NotifyError;
					childItem.GetPropertyObject = this.GetPropertyObject;
				}
			}
		}
		#endregion
	}//class
}//namespace
