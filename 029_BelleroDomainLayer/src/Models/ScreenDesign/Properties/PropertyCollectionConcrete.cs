/*
 * Presents one screen-design element's properties as a single layered view. Explicitly set
 * properties sit in Contents, over global defaults and type defaults that an IDefaultPropertyStore
 * builds from the element type and its current script. Reads and writes use dotted or
 * semicolon-separated paths. Touching a default copies its whole root property into Contents
 * through the CheckAndClone delegate given to every property, and setting a value equal to the
 * default removes that root from Contents again. Events tell listeners which object has replaced
 * which, and Dispose clears the delegate and pushes the null to all properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.ScreenDesign.Properties
{
	[Serializable]
	public class PropertyCollectionConcrete : 
		PropertyCollectionConcreteBase
	{
		/// <summary>
		/// Source of both default layers; when it is null and a script is set, the default getters
		/// yield null.
		/// </summary>
		private readonly IDefaultPropertyStore _defaultPropertyStore;
		private readonly IPropertyFactory _propFactory;
		private readonly string _type;
		/// <summary>
		/// Theme script passed to the store; while it is null both default layers are empty. The
		/// default getters query the store on every read, so a script replaced by
		/// SetScriptOnThemeChange shows up on the next access.
		/// </summary>
		private dynamic _script;
		/// <summary>
		/// Copy-on-write hook given to every property by Update and AddToContents; it points at
		/// HandleCheckAndClone until Dispose sets it to null.
		/// </summary>
		private Func<IProperty, IPropertyValue, IProperty> CheckAndClone;

		public PropertyCollectionConcrete(IPropertyFactory propFactory, string type, dynamic script, IDefaultPropertyStore defaultPropertyStore)
		{
			this._defaultPropertyStore = defaultPropertyStore;
			this._propFactory = propFactory;
			this._type = type;
			this._script = script;
			this.CheckAndClone = this.HandleCheckAndClone;
		}

		/// <summary>
		/// Paths may use '.' or ';' as separators, so "Font.Size" is looked up as ["Font", "Size"].
		/// </summary>
		public override object this[string lookup]
		{
			get
			{
				return this.GetLookupValue(lookup);
			}

			set
			{
				this.SetLookupValue(lookup, value);
			}
		}

		/// <summary>
		/// Counts the merged view: every content property plus each default whose Name no content
		/// property shares. Union removes duplicates by default equality, not by name, so the name
		/// filter is what hides a default overridden in Contents.
		/// </summary>
		public override int Count
		{
			get
			{
				IEnumerable<string> contentPropertyNames = this.Contents.Select(content => content.Name);
				IEnumerable<IProperty> contentProperties = this.Contents
					.Union(this.GlobalDefaults.Where(prop => !contentPropertyNames.Contains(prop.Name)))
					.Union(this.Defaults.Where(prop => !contentPropertyNames.Contains(prop.Name)));
				return contentProperties.Count();
			}
		}

		/// <summary>
		/// Type-specific defaults, rebuilt from the store on each read; assignments are ignored.
		/// </summary>
		public override IEnumerable<IProperty> Defaults
		{
			get
			{
				if (this._script != null)
				{
					var propertyStore = this._defaultPropertyStore;
					return propertyStore?.GetDefaults(this._propFactory, this._type, this._script);
				}

				return new List<IProperty>();
			}

			set
			{
			}
		}

		/// <summary>
		/// Defaults shared across the element type, also fetched on every read and empty without a
		/// script; the setter discards its value.
		/// </summary>
		public override IEnumerable<IProperty> GlobalDefaults
		{
			get
			{
				if (this._script != null)
				{
					return this._defaultPropertyStore?.GetGlobalDefaults(this._propFactory, this._type);
				}

				return new List<IProperty>();
			}

			set
			{
			}
		}

		/// <summary>
		/// Unlike the indexer, only ';' separates segments here, so a '.' stays part of a segment
		/// name.
		/// </summary>
		public override object FindBy(string lookup)
		{
			return this.GetProperty(lookup.Split(';'));
		}

		/// <summary>
		/// The property's delegate returns its content copy, materializing one from the defaults if
		/// needed, or the property itself flagged as default when nothing matches; that result is
		/// appended to Contents.
		/// </summary>
		public void AddUpdate(IProperty property)
		{
			// A property with no CheckAndClone delegate yields null here, and nothing is added
			// to Contents.
			var prop = property.CheckAndClone?.Invoke(property, null);
			if (prop != null)
			{
				this.Contents.Add(prop);
			}

			if (property.IsDefault)
			{
				(property as IPropertyExt)?.RaiseDefaultUpdateEvent(prop);
			}
		}

		/// <summary>
		/// Copies the same merged view that Count and enumeration use; nothing is copied when that
		/// view is null.
		/// </summary>
		public override void CopyTo(IProperty[] array, int arrayIndex)
		{
			IEnumerable<IProperty> properties = this.GetAllProperties();
			if (properties == null)
			{
				return;
			}
			else
			{
				properties.ToArray()?.CopyTo(array, arrayIndex);
			}
		}

		/// <summary>
		/// Runs lazily, so the merged view is built on the first MoveNext, and a null view yields
		/// no items.
		/// </summary>
		public override IEnumerator<IProperty> GetEnumerator()
		{
			IEnumerator<IProperty> enumerator = this.GetAllProperties()?.GetEnumerator();
			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					yield return enumerator.Current;
				}
			}
		}

		/// <summary>
		/// Re-stamps every property tree with the current CheckAndClone delegate. Both default
		/// layers are flagged IsDefault recursively, while Contents keeps its flags because
		/// canUpdateDefaults is false.
		/// </summary>
		public override void RefreshDefaults()
		{
			this.Update(true, this.Defaults, true);
			this.Update(true, this.GlobalDefaults, true);
			this.Update(false, this.Contents, false);
		}

		public override void SetScriptOnThemeChange(dynamic script)
		{
			this._script = script;
		}

		/// <summary>
		/// Compares root trees found by FindParent: when the content override's root value equals
		/// the default root value, the override leaves Contents, both events fire and the default
		/// is returned; otherwise the property itself is returned.
		/// </summary>
		public override IProperty UpdateDefaults(IProperty property)
		{
			IProperty defaultProperty = this.GetDefaultProperty(property.GetFullName());
			IProperty parent = this.FindParent(property);
			IProperty defaultParent = this.FindParent(defaultProperty);
			if (parent != null && parent.Value?.Equals(defaultParent.Value) == true)
			{
				this.RaiseRelativePropertyUpdatedEvent(new RelativePropertyUpdatedEventArgs(defaultParent, parent));
				this.Contents.Remove(parent);
				this.RaiseDefaultUpdatedEvent(defaultProperty);
			}
			else
			{
				defaultProperty = property;
			}

			return defaultProperty;
		}

		protected override void Dispose(bool disposing)
		{
			// Cleared before RefreshDefaults so the refresh pushes null into every default and
			// content property, detaching them from this collection.
			this.CheckAndClone = null;
			this.RefreshDefaults();
			base.Dispose(disposing);
		}

		protected override IProperty GetPropertyFromContent(string name)
		{
			return this.GetReturnProperty(name);
		}

		/// <summary>
		/// A script that defines an IsDefault function decides per property name whether a change
		/// is checked against the defaults; without one every change is checked.
		/// </summary>
		protected override void OnCollectionPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			bool isDefault = true;
			if (sender is IProperty property)
			{
				var pObject = this.GetPropertyObject.Invoke();
				dynamic script = pObject?.Script;
				if (script != null)
				{
					if (script.ContainsKey("IsDefault"))
					{
						isDefault = script.Invoke("IsDefault", property.Name).ToValue<bool>();
					}
				}

				if (isDefault)
				{
					this.CheckForDefault(property, property.Value);
				}
			}

			base.OnCollectionPropertyChanged(sender, e);
		}

		/// <summary>
		/// Materializes a content override by copying the whole root tree of the given default, so
		/// a change to "Font.Size" copies "Font". A null argument does nothing.
		/// </summary>
		private void AddToContents(IProperty property)
		{
			if (property != null)
			{
				IProperty parent = this.FindParent(property);
				if (parent != null)
				{
					// The clone and its nested items are flagged non-default, then serialized to a
					// save dictionary and rebuilt by the factory, which gives Contents its own
					// object tree.
					IProperty prop = parent.Clone();
					prop.IsDefault = false;
					if (prop.Value is IListProperty listProperty)
					{
						foreach (IPropertyCollectionValue properties in listProperty)
						{
							this.SetIsDefault(properties, false);
						}
					}
					else if (prop.Value is IEnumerable<IProperty> properties)
					{
						this.SetIsDefault(properties, false);
					}

					var dict = prop.GetSaveDictionary();
					IProperty propNew = this._propFactory.CreateProperty(dict);
					if (propNew != null)
					{
						propNew.CheckAndClone = this.CheckAndClone;
						if (propNew.Children != null)
						{
							// With fullName given, each child stays flagged IsDefault unless its
							// full name matches the requested property, so only that one node
							// counts as overridden.
							this.Update(true, propNew.Children, true, null, property.GetFullName());
						}

						this.RaiseRelativePropertyUpdatedEvent(new RelativePropertyUpdatedEventArgs(propNew, property));
						this.Contents.Add(propNew);
					}
				}
			}
		}

		/// <summary>
		/// newValue is not used. Returns the content property for the argument's full name,
		/// creating it from the defaults when needed; if no layer has it, the argument itself is
		/// returned, flagged IsDefault.
		/// </summary>
		private IProperty CheckAndCloneProperty(IProperty arg, IPropertyValue newValue)
		{
			IProperty contProp = this.GetReturnProperty(arg.GetFullName());
			if (contProp != null)
			{
				return contProp;
			}
			else
			{
				contProp = arg;
				contProp.IsDefault = true;
				return contProp;
			}
		}

		/// <summary>
		/// Assigns newValue, then compares it with the default of the same full name, searching the
		/// global layer first. On a match whose whole root tree also equals the default root, the
		/// override leaves Contents and listeners are pointed back at the default. The default is
		/// returned on any value match; otherwise the property itself is.
		/// </summary>
		private IProperty CheckForDefault(IProperty property, IPropertyValue newValue, bool canRaiseDefaultUpdate = true)
		{
			IProperty parent = this.FindParent(property);
			IProperty defProp = this.GetDefaultProperty(parent?.GetFullName());
			string fullName = property.GetFullName();

			IProperty searchadding = this.FindProperty(this.GlobalDefaults.Union(this.Defaults), fullName);
			property.Value = newValue;

			if (searchadding != null && searchadding.Value?.Equals(newValue) == true)
			{
				if (parent != null && parent.Value?.Equals(defProp?.Value) == true)
				{
					this.RaiseRelativePropertyUpdatedEvent(new RelativePropertyUpdatedEventArgs(searchadding, property));
					(searchadding as IPropertyExt)?.RaisePropertyChangedForRelativeProperty();
					this.Contents.Remove(parent);
					(property as IPropertyExt)?.RaiseDefaultUpdateEvent(searchadding);
				}

				// SetLookupValue passes false here when the written value did not change.
				if (canRaiseDefaultUpdate)
				{
					this.RaiseDefaultUpdatedEvent(searchadding);
				}
			}
			else
			{
				searchadding = property;
			}

			return searchadding;
		}

		/// <summary>
		/// Follows Parent links to the topmost ancestor: for c under b under a it returns a, and a
		/// property with no Parent returns itself.
		/// </summary>
		private IProperty FindParent(IProperty property)
		{
			if (property.Parent == null)
			{
				return property;
			}
			else if (this.FindParent(property.Parent) is IProperty propertyLoop)
			{
				return propertyLoop;
			}

			return null;
		}

		/// <summary>
		/// Depth-first search by full name through list items and nested property collections; the
		/// first match in sequence order wins, and no match yields null.
		/// </summary>
		private IProperty FindProperty(IEnumerable<IProperty> properties, string name)
		{
			foreach (IProperty property in properties)
			{
				if (property.GetFullName() == name)
				{
					return property;
				}
				else if (property.Value is IListProperty listProperty)
				{
					foreach (IPropertyCollectionValue propChild in listProperty)
					{
						IProperty foundProp = this.FindProperty(propChild, name);
						if (foundProp != null)
						{
							return foundProp;
						}
					}
				}
				else if (property.Value is IEnumerable<IProperty> propertyEnumerable)
				{
					IProperty foundProp = this.FindProperty(propertyEnumerable, name);
					if (foundProp != null)
					{
						return foundProp;
					}
				}
			}

			return null;
		}

		private IEnumerable<IProperty> GetAllProperties()
		{
			IEnumerable<string> contentPropertyNames = this.Contents.Select(content => content.Name);
			IEnumerable<IProperty> contentProperties = this.Contents
				.Union(this.GlobalDefaults.Where(prop => !contentPropertyNames.Contains(prop.Name)))
				.Union(this.Defaults.Where(prop => !contentPropertyNames.Contains(prop.Name)));
			return contentProperties;
		}

		/// <summary>
		/// Values wrapped in an IValueContainer are unwrapped to their Data; an unknown path yields
		/// null.
		/// </summary>
		private dynamic GetLookupValue(string lookup)
		{
			IProperty prop = this.GetProperty(lookup.Split(new char[] { '.', ';' }));
			if (prop?.Value is IValueContainer c)
			{
				return c.Data;
			}

			if (prop == null)
			{
				return null;
			}

			return prop.Value;
		}

		/// <summary>
		/// Lookup order is Contents, then GlobalDefaults, then Defaults; a hit in a default layer
		/// is first copied into Contents, so the result is taken from Contents.
		/// </summary>
		private IProperty GetReturnProperty(string propertyName)
		{
			IProperty returnValue = this.FindProperty(this.Contents, propertyName)
				?? this.UpdateProperty(this.GlobalDefaults, propertyName);
			if (returnValue == null)
			{
				returnValue = this.UpdateProperty(this.Defaults, propertyName);
			}

			return returnValue;
		}

		private IProperty HandleCheckAndClone(IProperty arg, IPropertyValue newValue)
		{
			return this.CheckAndCloneProperty(arg, newValue);
		}

		private void SetIsDefault(IPropertyCollectionValue properties, bool isDefault)
		{
			foreach (IProperty property in properties)
			{
				property.IsDefault = isDefault;
				this.SetPropertyDefault(isDefault, property);
			}
		}

		private void SetIsDefault(IEnumerable<IProperty> properties, bool isDefault)
		{
			foreach (IProperty property in properties)
			{
				property.IsDefault = isDefault;
				this.SetPropertyDefault(isDefault, property);
			}
		}

		/// <summary>
		/// Writes are copy-on-write: the target is replaced by its content copy, and a default
		/// target tells listeners which object replaces it.
		/// </summary>
		private void SetLookupValue(string lookup, object value)
		{
			IProperty prop = this.GetProperty(lookup.Split(new char[] { '.', ';' }));
			var updateContents = true;
			if (prop != null)
			{
				var cloned = this.CheckAndClone(prop, null);
				if (prop.IsDefault)
				{
					(prop as IPropertyExt)?.RaiseDefaultUpdateEvent(cloned);
				}

				prop = cloned;
			}

			if (prop != null)
			{
				if (prop.Value is IValueContainer c)
				{
					// When the old Data is null the comparison yields null, so updateContents
					// becomes false.
					updateContents = c.Data?.Equals(value) == false;
					c.Data = value;
				}
				else
				{
					// A value that is not an IPropertyValue leaves updateContents true and stores
					// null, because the as-cast fails.
					if (value is IPropertyValue propertyValue)
					{
						updateContents = prop.Value?.IsSame(propertyValue) == false;
					}

					prop.Value = value as IPropertyValue;
				}

				// A value equal to the default yields the default property and may drop the
				// override; listeners of the written property learn which object now represents
				// it.
				var newChild = this.CheckForDefault(prop, prop.Value, updateContents);
				(prop as IPropertyExt)?.RaiseDefaultUpdateEvent(newChild);
			}
		}

		/// <summary>
		/// Pushes the flag into nested list items and nested property collections by recursing
		/// through SetIsDefault.
		/// </summary>
		private void SetPropertyDefault(bool isDefault, IProperty property)
		{
			if (property.Value is IListProperty listProperty)
			{
				foreach (IPropertyCollectionValue properties in listProperty)
				{
					this.SetIsDefault(properties, isDefault);
				}
			}

			if (property.Value is IEnumerable<IProperty> enumerable)
			{
				this.SetIsDefault(enumerable, isDefault);
			}
		}

		/// <summary>
		/// Recursively gives each node this collection's CheckAndClone delegate. When
		/// canUpdateDefaults is true, nodes get isDefault, or, when fullName is given, true for
		/// every node but the one with that full name.
		/// </summary>
		private void Update(bool canUpdateDefaults, IEnumerable<IProperty> properties, bool isDefault, IProperty parent = null, string fullName = null)
		{
			if (properties != null)
			{
				foreach (IProperty property in properties)
				{
					if (canUpdateDefaults)
					{
						property.IsDefault = fullName != null
								? property.GetFullName() != fullName
								: isDefault;
					}

					property.CheckAndClone = this.CheckAndClone;
					if (parent != null)
					{
						// When the current parent's name parses as an integer, the grandparent
						// link is set instead, keeping that node between the property and the new
						// parent.
						if (property.Parent != null && int.TryParse(property.Parent.Name, out var itemIndex))
						{
							property.Parent.Parent = parent;
						}
						else
						{
							property.Parent = parent;
						}
					}

					if (property.Children != null)
					{
						this.Update(canUpdateDefaults, property.Children, isDefault, property, fullName);
					}
				}
			}
		}

		/// <summary>
		/// Tells the old default, and each direct child with a same-named counterpart in the new
		/// property, which object replaces it; deeper descendants and a null old property get no
		/// event.
		/// </summary>
		private void UpdateProperties(IProperty oldProperty, IProperty newProperty)
		{
			if (oldProperty is IPropertyExt oldProp)
			{
				oldProp.RaiseDefaultUpdateEvent(newProperty);

				if (oldProperty.Children != null)
				{
					foreach (var item in oldProperty.Children)
					{
						if (item is IPropertyExt oldChildProp &&
							newProperty?.Children?.FirstOrDefault(np => np.GetFullName() == item.GetFullName()) is IProperty newChild)
						{
							oldChildProp.RaiseDefaultUpdateEvent(newChild);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies a matching default into Contents and returns the content copy, or null when the
		/// layer has no such name.
		/// </summary>
		private IProperty UpdateProperty(IEnumerable<IProperty> properties, string propertyName)
		{
			IProperty defaultProperty = this.FindProperty(properties, propertyName);
			this.AddToContents(defaultProperty);

			IProperty property = this.FindProperty(this.Contents, propertyName);
			this.UpdateProperties(defaultProperty, property);
			return property;
		}
	}
}
