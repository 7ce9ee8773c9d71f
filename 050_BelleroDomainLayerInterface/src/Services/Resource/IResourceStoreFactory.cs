using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines members related to Resource store factory
    /// </summary>
    public interface IResourceStoreFactory
    {
        /// <summary>
        /// Gets resource storage service instance for the given type
        /// </summary>
        /// <param name="type">resource type</param>
        /// <returns>instance of the corresponding resource storage service</returns>
        IResourceStore GetStore(string type);

        /// <summary>
        /// Gets resource store instnces for all supported types
        /// </summary>
        /// <returns>instances of the corresponding resource storage service</returns>
        IEnumerable<IResourceStore> GetStoreAll();
    }
}
