using System.Collections.Generic;
using System.ComponentModel;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.IBuilders
{
    /// <summary>
    /// Configuration contract for cloning properties--
    /// the links between value properties need to match the cloned collection,
    /// that is, if A has B as a dependent property, then the clone of A should point to the clone of B
    /// and not the origial B.
    /// </summary>
    public interface IConfigurableProperty : INotifyPropertyChanged, IDictionarySerializer
    {
        /// <summary>
        /// Registers propertyName as a dependent property of this one.
        /// </summary>
        void AddDependentProperty(string propertyName);

        /// <summary>
        /// Links this property to the matching entries in a cloned collection.
        /// </summary>
        void Configure( IList<IConfigurableProperty> collection );

        /// <summary>
        /// Sets up this property using the given collection.
        /// </summary>
        void Setup( IEnumerable<IConfigurableProperty> collection );
    }
}
