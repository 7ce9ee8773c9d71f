/*
 * Binds to one property of a graphic object on a screen panel, described by a saved key/value
 * dictionary held in SourceValue. Synchronize resolves that description: SynchronizeSourceObject
 * looks up the object through TargetService's screen service by PanelId, Type and Name, and
 * SynchronizeSourceProperty walks the nested "Property" data down that object's property tree. The
 * order matters, because the property lookup reads the object resolved just before it. ElementName
 * then gives a dotted path built from the resolved object. When nothing is resolved, it builds the
 * path from the raw dictionary and prefixes it with "[undefined]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.GraphicObject
{
    internal sealed class GraphicObjectBindingSource : BindingSource, INotifyPropertyChanged, IGraphicObjectBindingSource
    {
        /// <summary>
        /// Resolved graphic object. It is null until SynchronizeSourceObject finds one or the
        /// SourceObject setter assigns it.
        /// </summary>
        IPropertyObject sourceObject;
        IProperty sourceProperty;

        public GraphicObjectBindingSource(IDictionary<string, object> data)
        {
            // A null argument becomes an empty dictionary, so SourceValue is always set from a
            // real dictionary.
            SetSourceValue(data ?? new Dictionary<string, object>(), false);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Data
        {
            get { return null; }
        }

        public string ElementName
        {
#pragma warning disable CC0033 // Dispose Fields Properly
            get
            {
                // The resolved path is used only when both the object and the property are known.
                // Otherwise the path falls back to the raw saved data below.
                if(sourceObject != null && sourceProperty != null)
                {
                    if(SourceValue.ContainsKey("IsExpression"))
                    {
                        // The flag is compared as text against "True", so a boolean true or the
                        // string "True" both match. Example: PanelName "P1", object "Lamp" and
                        // property "Color" give "P1.Lamp.Color".
                        if((SourceValue["IsExpression"]).ToString() == true.ToString())
                        {
                            return FormattableString.Invariant($"{SourceValue["PanelName"]}.{sourceObject.Name}.{GraphicObjectBindingHelper.FullNameOf(sourceProperty)}");
                        }
                    }

                    return FormattableString.Invariant($"{sourceObject.Name}.{GraphicObjectBindingHelper.FullNameOf(sourceProperty)}");
                }

                // Fallback for unresolved data. It needs a "Property" entry that is a
                // Dictionary<string, object>, otherwise the result is an empty string.
                if(SourceValue != null && SourceValue.Any() && SourceValue.ContainsKey("Property"))
                {
                    if(SourceValue["Property"] is Dictionary<string, object> property)
                    {
                        if(SourceValue.ContainsKey("IsExpression"))
                        {
                            if((SourceValue["IsExpression"]).ToString() == true.ToString())
                            {
                                return "[undefined]" + FormattableString.Invariant($"{SourceValue["PanelName"]}.{SourceValue["Name"]}.{property["Name"]}");
                            }
                        }

                        return $"[undefined]" + GraphicObjectBindingHelper.GetSourceElementName(SourceValue);
                    }
                }

                return string.Empty;
            }
#pragma warning restore CC0033 // Dispose Fields Properly
        }

        public IPropertyObject SourceObject
        {
            get { return sourceObject; }
            set
            {
                sourceObject = value;
                // ElementName is derived from the object, so listeners are told it changed.
                // Setting SourceProperty raises no event.
                OnPropertyChanged(nameof(ElementName));
            }
        }

        public IProperty SourceProperty
        {
            get { return sourceProperty; }
            set { sourceProperty = value; }
        }

        public string SourcePropertyType
        {
            get
            {
                string sp = string.Empty;

                if(SourceProperty != null)
                {
                    // An empty string is returned when no property has been resolved.
                    sp = BindingMapper.GetPropertyType(SourceProperty, TargetService);
                }

                return sp;
            }
        }

        public IBindingSource Clone()
        {
            // The clone is rebuilt from the save dictionary only. It holds no resolved object or
            // property until it is synchronized itself.
            return new GraphicObjectBindingSource(GetSaveDictionary());
        }

        public override IDictionary<string, object> GetSaveDictionary()
        {
            if(SourceValue != null)
            {
                return SourceValue.ToDictionary();
            }

            return null;
        }

        public override TSource GetSourceClass<TSource>()
        {
            // The object is tried before the property. default is returned when neither is a
            // TSource.
            if(SourceObject is TSource classObject)
            {
                return classObject;
            }

            if(SourceProperty is TSource classProperty)
            {
                return classProperty;
            }

            return default;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Synchronize()
        {
            SynchronizeSourceObject();
            SynchronizeSourceProperty();
            UndefinedValidation(SourceObject, SourceProperty);
        }

        public IPropertyObject SynchronizeSourceObject()
        {
            // Cleared first so that a failed lookup does not leave an earlier object in place.
            sourceObject = null;

            // Requires "PanelId", "Type" and "Name" in SourceValue; a missing key leaves the object null.
            if(!SourceValue.ContainsKey("PanelId") || !SourceValue.ContainsKey("Type") || !SourceValue.ContainsKey("Name"))
            {
                return sourceObject;
            }

            // A non-numeric PanelId makes Convert.ToInt32 throw instead of returning null.
            var panelId = Convert.ToInt32(SourceValue["PanelId"], CultureInfo.InvariantCulture);
            var type = CommonHelper.Parse(SourceValue["Type"].ToString());
            var name = SourceValue["Name"].ToString();

            // Stays null when there is no TargetService.
            sourceObject = TargetService?.ScreenService.GetGraphicObject(panelId, type, name);
            return sourceObject;
        }

        public void SynchronizeSourceProperty()
        {
            if(sourceProperty != null)
            {
                sourceProperty = null;
            }

            // The as-cast yields null when the property data is not a dictionary.
            var targetValueDict = BindingHelper.PropertyDataFrom(SourceValue.ToDictionary()) as IDictionary<string, object>;

            if(sourceObject != null)
            {
                sourceProperty = Find(sourceObject.Properties, targetValueDict);
            }

            // IsUndefined is written even when no object was found.
            SetIsUndefinedProperty();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                sourceObject = null;

                if(sourceProperty != null)
                {
                    sourceProperty = null;
                }
            }

            base.Dispose(disposing);
        }

        static IProperty Find(IEnumerable<IProperty> properties, IDictionary<string, object> data)
        {
            if(properties == null)
            {
                return null;
            }

            // Stays -1 when the name has no brackets. The nested Find calls then pass -1 to
            // ElementAtOrDefault, which returns null for list-valued properties.
            int index = -1;
            var name = BindingHelper.NameFrom(data);
            var result = properties.FirstOrDefault(p => p.Name == name);

            // An indexed name such as "Channels[2]" is not matched directly, so it is split into
            // the name "Channels" and the index 2.
            if(result == null && name.Contains('[') && name.Contains(']'))
            {
                var propName = name.Substring(0, name.IndexOf('['));
                result = properties.FirstOrDefault(p => p.Name == propName);

                // A non-numeric index makes the whole lookup fail with null.
                if(!int.TryParse(name.Substring(name.IndexOf('[')).Replace("]", string.Empty).Replace("[", string.Empty), out index))
                {
                    return null;
                }

                if(result != null && result.Name.Equals("Channels"))
                {
                    // Only "Channels" indices are lowered by one, so "Channels[2]" selects
                    // Contents element 1.
                    index--;
                }
            }

            var propertyData = BindingHelper.PropertyDataFrom(data);

            // With no nested property data, the top-level match is the answer.
            if(propertyData == null)
            {
                return result;
            }

            return Find(result, propertyData, index);
        }

        /// <summary>
        /// Dispatches on the shape of the nested data: a list is matched by position, a dictionary
        /// by name, and anything else gives null.
        /// </summary>
        static IProperty Find(IProperty property, object data, int index = 0)
        {
            if(data is IList<object> list)
            {
                return Find(property, list);
            }

            if(data is IDictionary<string, object> dictionary)
            {
                    return Find(property, dictionary, index);
            }

            return null;
        }

        static IProperty Find(IProperty property, IDictionary<string, object> data,int index = 0)
        {
            if(property == null)
            {
                return null;
            }

            var propName = BindingHelper.NameFrom(data);

            // A further "Property" entry means one more level. The method steps into the child, or
            // into the list element at index, then recurses on that entry with index 0.
            if(data.ContainsKey("Property"))
            {
                IProperty newProperty;

                if(property.Value is IListProperty lp)
                {
                    newProperty = lp.Contents.ElementAtOrDefault(index)?.FirstOrDefault(p => p.Name == propName);
                }
                else
                {
                    newProperty = property.Children.FirstOrDefault(p => p.Name == propName);
                }

                return Find(newProperty, data["Property"]);
            }

            // Leaf level. For a list property, the child is taken from the element at index, and a
            // missing element gives null.
            if(property.Value is IListProperty lst)
            {
                var v = lst.Contents.ElementAtOrDefault(index);

                if(v == null)
                {
                    return null;
                }

                return v.FirstOrDefault(p => p.Name == propName);
            }
            else
            {
                return property.Children.FirstOrDefault(p => p.Name == propName);
            }
        }

        static IProperty Find(IProperty property, IList<object> data)
        {
            if(property == null)
            {
                return null;
            }

            // Positional data only makes sense for a list-valued property, so any other value
            // gives null.
            if(!(property.Value is IListProperty lp))
            {
                return null;
            }

            foreach(var item in data.OfType<IDictionary<string, object>>().Select((v, i) => new { Value = v, Index = i}))
            {
                // Entries without a name are skipped. The first named entry decides the result, so
                // later entries are never read.
                var name = BindingHelper.NameFrom(item.Value);

                if(!string.IsNullOrEmpty(name))
                {
                    if(data[item.Index] is IDictionary<string, object> dataItem)
                    {
                        if(dataItem.ContainsKey("Property"))
                        {
                            // The element at the same position is cast to IPropertyValue, its
                            // child with the entry's name is found, and the search continues into
                            // the entry's nested data.
                            return Find(((IPropertyValue)lp.ElementAtOrDefault(item.Index))?.Children.FirstOrDefault(p => p.Name == name), dataItem["Property"]);
                        }
                    }

                    return ((IPropertyValue)lp.ElementAtOrDefault(item.Index))?.Children.FirstOrDefault(p => p.Name == name);
                }
            }

            return null;
        }

        void SetIsUndefinedProperty()
        {
            // SourceValue is copied to a mutable dictionary, flagged, then stored back as a new
            // read-only dictionary rather than changed in place.
            var value = SourceValue.ToDictionary();

            if(value == null)
            {
                return;
            }

            // True when either the object or the property failed to resolve.
            value["IsUndefined"] = SourceObject == null || SourceProperty == null;

            SourceValue = value.ToReadOnlyDictionary();
        }
    }
}
