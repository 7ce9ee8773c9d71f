using Bellero.SharedInterfaces.Events;
using System;
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A collection of IProperty objects
    /// </summary>
    public interface IPropertyCollection : IPropertyCollectionCore, IValidatePropertyCollection
    {
        IEnumerable<IProperty> Defaults { get; set; }

        IEnumerable<IProperty> GlobalDefaults { get; set; }

        /// <summary>
        /// Raised with the replacing property when a default changes.
        /// </summary>
        event EventHandler<PropertyValueChangedEventArgs> DefaultValueUpdatedEvent;

        IProperty GetDefaultProperty(string name);

        /// <summary>
        /// Returns only properties that differ from defaults.
        /// </summary>
        IEnumerable<IProperty> GetEditedProperties();

        void RefreshDefaults();

        /// <summary>
        /// Update the built-in DependencyProperties of a BrowseableObject to match their matching IProperties
        /// </summary>
        void Synchronize();

        /// <summary>
        /// Returns the resulting property, which may be a different instance from the argument.
        /// </summary>
        IProperty UpdateDefaults(IProperty property);
    }
}
