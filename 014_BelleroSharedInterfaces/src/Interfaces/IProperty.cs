using Bellero.SharedInterfaces.Defines;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Interface for a Bellero property
    /// </summary>
    public interface IProperty : INotifyPropertyChanged, IDictionarySerializer
    {
        /// <summary>
        /// A Bindable flags value; test with a mask because ReadWrite combines both bits.
        /// </summary>
        Bindable Bindable { get; set; }

        /// <summary>
        /// Children and Add let properties nest; Parent links back up the tree.
        /// </summary>
        IEnumerable<IProperty> Children { get; }

        bool Hidden { get; set; }

        /// <summary>
        /// IsDefault marks a value that still matches the default, so GetEditedProperties can leave
        /// it out.
        /// </summary>
        bool IsDefault { get; set; }

        string Name { get; }

        IProperty Parent { get; set; }

        string Type { get; set; }

        IPropertyValue Value { get; set; }

        /// <summary>
        /// A pluggable hook that produces a property carrying the given value, possibly a copy.
        /// </summary>
        Func<IProperty, IPropertyValue, IProperty> CheckAndClone { get; set; }

        void Add(IProperty item);

        /// <summary>
        /// Return a deep copy of the given IProperty
        /// </summary>
        /// <returns>a clone of the current IProperty</returns>
        IProperty Clone();
    }
}
