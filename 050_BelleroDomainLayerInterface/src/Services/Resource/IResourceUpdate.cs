using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines members related to ResourceUpdate
    /// </summary>
    public interface IResourceUpdate
    {
        /// <summary>
        /// Updates resource
        /// </summary>
        /// <param name="propertyObject">Resource propertyObject</param>
        void UpdateResource(IPropertyObject propertyObject);

        /// <summary>
        /// Add resources 
        /// </summary>
        /// <param name="properties"> Resource properties</param>
        void AddResource(IEnumerable<IProperty> properties);
    }
}
