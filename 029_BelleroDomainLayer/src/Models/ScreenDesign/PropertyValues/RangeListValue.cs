/*
 * Keeps an ordered list of range items for a screen-design property. Each item is a property
 * collection built by a converter factory from the currently selected from and to types. Resizing
 * through Count keeps the last item last: growing inserts new items just before it, and shrinking
 * removes the item just before it. After each structural change, the items from the change point
 * onward get their struct parent updated for their new index. The list then raises a Value
 * property change and a Reset collection change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
	[Serializable]
	public class RangeListValue : ListValue, IEquatable<RangeListValue>
	{
		/// <summary>
		/// Static, so one factory is shared by every instance; it is filled on first use through
		/// ConverterFactory.
		/// </summary>
		[NonSerialized]
		private static IConverterPropertyFactory _converterFactory;

		public RangeListValue(IList<IPropertyCollectionValue> list, int selectedFromType, int selectedToType, string subtype = null) :
			base(list, subtype)
		{
			this.SelectedFromType = selectedFromType;
			this.SelectedToType = selectedToType;
		}

		#region Properties

		public override int Count { get { return this._contents.Count;}
			set
			{
				// Setting the current count, or any value below 2, does nothing; otherwise the
				// signed difference goes to the inherited ChangeCount, e.g. 5 down to 3 passes -2.
				if (value == this._contents.Count  || value < 2)
					return;
				int countChange = value - this._contents.Count;
				this.ChangeCount(countChange);
			}
		}
		
		/// <summary>
		/// Type codes handed to the converter factory when new items are built; UpdateFromType and
		/// UpdateToType change them without touching items that already exist.
		/// </summary>
		public int SelectedFromType { get; private set; }

		public int SelectedToType {get; private set;}

		protected static IConverterPropertyFactory ConverterFactory
		{
			// Resolved from the domain service locator on first access and cached in the static
			// field for all later calls.
			get { return _converterFactory ?? (_converterFactory = DomainServiceLocator
				.Default
				.Resolve<IConverterPropertyFactory>()); }
		}
		#endregion

		#region methods

		public override void Clear()
		{
			// Runs before the base clear, while the items still exist.
			this.ClearRangeErrors();
			base.Clear();
		}


		public override IPropertyValue Clone()
		{
			var clonedContents = new List<IPropertyCollectionValue>(Count);
			foreach (var pval in Contents)
			{
				clonedContents.Add(pval.Clone() as IPropertyCollectionValue);
			}
			// Each item is cloned through its own Clone, and the selected types are carried over;
			// the subtype passed is an empty string.
			return new RangeListValue(clonedContents, SelectedFromType, SelectedToType, "");
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as RangeListValue);
		}

		public bool Equals(RangeListValue other)
		{
			if (other == null)
				return false;
			// Equality and hashing defer to ListValue, so the selected from and to types take no
			// part in them.
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override void RemoveAt(int index)
		{
			// Any index may be removed here, unlike DecreaseCount; the following items are
			// renumbered before the notifications fire.
			this.RemoveAtIndex(index);
			this.OnPropertyChanged("Value");
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}


		public void UpdateFromType (int fromType)
		{
			this.SelectedFromType = fromType;
		}

		public void UpdateToType (int toType)
		{
			this.SelectedToType = toType;
		}

		#endregion
		#region Overrides of ListValue

		/// <inheritdoc />
		protected override IEnumerable<IPropertyCollectionValue> CreateIncreasedItems(int count)
		{
			for (int idx = 0; idx < count; idx++)
			{
				// Each new item gets its own list object wrapping what the factory returns for the
				// current types; the iterator is lazy, so the factory runs while IncreaseCount
				// enumerates it.
				IList<IProperty> elements = new List<IProperty>(ConverterFactory.GetRangeByType(SelectedFromType, SelectedToType));
				yield return new PropertyCollectionCore(elements,false);
			}
		}

		/// <inheritdoc />
		protected override void DecreaseCount(int sub)
		{
			for (int counter = 0; counter < sub; counter++)
			{
				// Always removes the item just before the last, e.g. [A,B,C,Z] with sub 2 removes
				// C, then B, leaving [A,Z].
				var index = this._contents.Count - 2;
				this.RemoveAtIndex(index);
			}
			this.OnPropertyChanged("Value");
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

		}

		/// <inheritdoc />
		protected override void IncreaseCount(int sub)
		{
			IEnumerable<IPropertyCollectionValue> elements = this.CreateIncreasedItems(sub);
			
			var index = _contents.Count - 1;
			// Error tracking for the current last item's bindable properties is dropped before new
			// items go in ahead of it.
			foreach (var provider in this._contents[index])
			{
				var prop = provider as IBindableProperty;
				if (prop != null)
					this.OnUnsubscribePropertyForError(prop);
			}

			foreach (var current in elements)
			{
				// Each new item forwards its property changes, and each of its properties is
				// subscribed for errors and has its bindings set.
				current.PropertyChanged += this.OnItemPropertyChanged;
				foreach (var subprovider in current)
				{
					var prop = subprovider as IBindableProperty;
					this.SubscribePropertyForError(prop);
					this.SetBindingForAllProperties(subprovider);
				}
				ConverterFactory.GetUpdatedStructParent(current,  index).Parent = this.Owner;
				this._contents.Insert(index, current);
				// Inserting at Count-1 keeps the old last item at the end, e.g. [A,Z] grown by 2
				// becomes [A,N1,Z], then [A,N1,N2,Z], leaving index 3 on Z.
				index = _contents.Count - 1;
			}
			// The last item's struct parent is updated for its final index; removing and re-adding
			// it leaves it in the same end position.
			ConverterFactory.GetUpdatedStructParent(this._contents[index],  index).Parent = this.Owner;
			var lastElement = this._contents[index];
			this._contents.RemoveAt(index);
			this._contents.Add(lastElement);
			
			this.OnPropertyChanged("Value");
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			
		}

		/// <summary>
		/// Walks every item's bindable properties and adds a ScopedInvalidLowerBound error to each
		/// one.
		/// </summary>
		private void ClearRangeErrors()
		{
			foreach (var current in _contents)
			{
				foreach (var subprovider in current)
				{
					var prop = subprovider as IBindableProperty;
					if (prop == null)
						continue;
						prop.AddError(new ErrorIdentifier(ErrorLevels.Error, (int)ValidationMessageCode.ScopedInvalidLowerBound));
				}
			}
		}

		private void RemoveAtIndex(int index)
		{
			this.RemoveItemAtIndex(index);
			// After the inherited removal, every item from the removed index onward has shifted
			// down one place and is revisited here.
			for (var i = index; i < _contents.Count; i++)
			{
				var removedElement = this._contents[i];
				foreach (var subprovider in _contents[i])
				{
					var prop = subprovider as IBindableProperty;
					if (prop == null)
						continue;
					prop.AddError(new ErrorIdentifier(ErrorLevels.Error, (int)ValidationMessageCode.ScopedInvalidLowerBound));
				}

				// Gets the item's struct parent for its new index i; the item is taken out and put
				// back at the same position around setting Parent to Owner.
				var updatedParentElement = ConverterFactory.GetUpdatedStructParent(this._contents[i],  i);
				this._contents.RemoveAt(i);
				updatedParentElement.Parent = Owner;
				this._contents.Insert(i, removedElement);
					
				// After the parent update, each bindable property whose value is an IBinding has
				// Synchronize called on it.
				foreach (var subprovider in removedElement)
				{
					var prop = subprovider as IBindableProperty;
					if (prop == null)
						continue;
					var binding = prop.Value as IBinding;
					binding?.Synchronize();
				}
			}
		}

		#endregion
	}
}
