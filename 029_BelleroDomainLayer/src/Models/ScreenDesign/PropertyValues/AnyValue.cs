/*
 * Holds a single IProperty of any type and exposes it as both the value and the only child.
 * Replacing it through Value raises a change notification. Equality defers to the held property's
 * IsSame on its Value, and saving nests the property's own save dictionary under the "Value" key.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;
    using System.ComponentModel;

    public sealed class AnyValue : IPropertyValue, IDictionarySerializer, IEquatable<AnyValue>, INotifyPropertyChanged
    {
        public AnyValue() { }
        /// <summary>
        /// Starts as an unnamed property with an empty type, so Children, GetHashCode and
        /// GetSaveDictionary have an object to work on before anything is assigned.
        /// </summary>
        IProperty property = new Property(string.Empty) { Type = string.Empty };

        public IEnumerable<IProperty> Children
        {
            get
            {
                yield return property;
            }
        }

        public IProperty Value
        {
            get
            {
                return property;
            }
            set
            {
                property = value;
                OnPropertyChanged("Value");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Replaces the held property outright rather than appending to it, and unlike the Value
        /// setter raises no PropertyChanged.
        /// </summary>
        public void Add(IProperty item)
        {
            property = item;
        }

        public IPropertyValue Clone()
        {
            return new AnyValue { Value = Value.Clone() };
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AnyValue);
        }

        public bool Equals(AnyValue other)
        {
            if (other == null)
            {
                return false;
            }

            return property.Value.IsSame(other.Value.Value);
        }

        public override int GetHashCode()
        {
            // Hashes the held property object itself, while Equals compares the Value inside it
            // through IsSame.
            return property.GetHashCode();
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return new Dictionary<string, object>
            {
                {"Value", property.GetSaveDictionary()}
            };
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
