/*
 * Property-change event data carrying the replacement IProperty;
 * IPropertyCollection.DefaultValueUpdatedEvent and IPropertyExt.DefaultUpdate both use it.
 */
using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;

namespace Bellero.SharedInterfaces.Events
{
    public class PropertyValueChangedEventArgs : PropertyChangedEventArgs
    {
        public PropertyValueChangedEventArgs(string propertyName, IProperty newProperty) : base(propertyName)
        {
            NewProperty = newProperty;
        }
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public IProperty NewProperty { get; private set; }
    }
}
