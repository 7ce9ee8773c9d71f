using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines members related to Resource store
    /// </summary>
    public interface IResourceStore
    {
        /// <summary>
        /// Adds resource
        /// </summary>
        /// <param name="data">meta data</param>
        void AddResource(IDictionary<string, object> data);

        /// <summary>
        /// Adds resource value
        /// </summary>
        /// <param name="propertyObject">property object</param>
        void AddResource(IPropertyObject propertyObject);

        /// <summary>
        /// Clear for the resource store
        /// </summary>
        void Clear();

        /// <summary>
        /// Creates resource 
        /// </summary>
        /// <param name="data">meta data</param>
        /// <returns>Reource model</returns>
        IResourceValue CreateResource(IDictionary<string, object> data);

        /// <summary>
        /// Creates resource 
        /// </summary>
        /// <param name="data">meta data</param>
        /// <returns>Reource model</returns>
        IResourceValue CreateResource(object data);

        /// <summary>
        /// Creates resource source
        /// </summary>
        /// <param name="dictionary">key value pair</param>
        /// <returns>Returns instance of Resoure source model</returns>
        IResourceSource CreateSource(IDictionary<string, object> dictionary);

        /// <summary>
        /// Decrements reference count
        /// </summary>
        /// <param name="resourceId">id of resource</param>
        void DecrementRefCount(int resourceId);

        /// <summary>
        /// Dispose resource object
        /// </summary>
        /// <param name="propertyObject">property object</param>
        void DisposeResource(IPropertyObject propertyObject);

        /// <summary>
        /// Increments reference count
        /// </summary>
        /// <param name="resourceId">id of resource</param>
        void IncrementRefCount(int resourceId);

        /// <summary>
        /// Checks whether the resource is referred or not
        /// </summary>
        /// <param name="data">meta data</param>
        /// <returns>returns true when the resource is used, otherwise false</returns>
        bool IsReferred(object data);

        /// <summary>
        /// Sets the resource item
        /// </summary>
        /// <param name="property">Resource property</param>
        /// <param name="data">Source path or Source object</param>
        /// <returns>Property value</returns>
        IPropertyValue SetResource(IProperty property, IDictionary<string, object> data);

        /// <summary>
        /// Sets the resource path
        /// </summary>
        /// <param name="property">resource type property</param>
        /// <param name="data">data</param>
        /// <returns>Returns resource value model</returns>
        IResourceValue SetResource(IProperty property, object data);

        /// <summary>
        /// Changes the folder path
        /// </summary>
        void SetResourceFolderPath();
    }
}
