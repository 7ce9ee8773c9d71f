using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    ///  Defines members related to resource
    /// </summary>
    public interface IResourceService : ICodeGenerateService
    {
        /// <summary>
        /// Add resources 
        /// </summary>
        /// <param name="properties"> Resource properties</param>
        void AddResource(IEnumerable<IProperty> properties);

        /// <summary>
        /// Checks whether the image having correct file format
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>Whether image is of correct format or not</returns>
        bool IsValidImageFile(string path);

        /// <summary>
        /// Adds resource
        /// </summary>
        /// <param name="data">meta data</param>
        void AddResource(IDictionary<string, object> data);

        /// <summary>
        /// Creates resource 
        /// </summary>
        /// <param name="data">meta data</param>
        /// <returns>Reource model</returns>
        IResourceValue CreateResource(IDictionary<string, object> data);

        /// <summary>
        /// Creates resource source
        /// </summary>
        /// <param name="dictionary">key value pair</param>
        /// <param name="type">resource type</param>
        /// <returns>Returns instance of Resoure source model</returns>
        IResourceSource CreateSource(IDictionary<string, object> dictionary, string type);

        /// <summary>
        /// Gets current image resolution
        /// </summary>
        /// <param name="resourcePath">resource path</param>
        /// <returns>image resolution</returns>
        int[] GetCurrentImageResolution(string resourcePath);
        /// <summary>
        /// Returns the path for the resource with the given id, looked up within the store of the
        /// given type. The type selects which store is asked, in the same way as the type argument
        /// of IsReferred and SetResource, so the same id can mean different resources under
        /// different types and a caller must pass the type the id was issued for. IAccessResource
        /// offers a one-argument form without a type; this overload is the one to use where more
        /// than one resource type is in play.
        /// </summary>
        string GetResourcePath(int resourceId, string type);

        /// <summary>
        /// Checks whether the image is referred or not
        /// </summary>
        /// <param name="name">name of the image path</param>
        /// <param name="type">resource type</param>
        /// <returns>returns true when the image is used, otherwise false</returns>
        bool IsReferred(object name, string type);

        /// <summary>
        /// Sets the resource path
        /// </summary>
        /// <param name="property">resource type property</param>
        /// <param name="path">path of source image</param>
        /// <param name="type">resource type</param>
        /// <returns>Returns resource value model</returns>
        IResourceValue SetResource(IProperty property, object path, string type);

        /// <summary>
        /// Sets the resource path based on the type
        /// </summary>
        /// <param name="property">resource type property</param>
        /// <param name="dictionary">key value pairs of the source</param>
        /// <param name="type">resource type</param>
        /// <returns>Property value</returns>
        IPropertyValue SetResource(IProperty property, IDictionary<string, object> dictionary, string type);

        /// <summary>
        /// Sets the resource path whenever there is a change in path
        /// </summary>
        /// <typeparam name="T">type of the image</typeparam>
        /// <param name="newValue">new image path</param>
        /// <param name="oldValue">old image path</param>
        /// <param name="type">type of the image</param>
        void SetResource<T>(T newValue, T oldValue, string type);

        /// <summary>
        /// Updates resource
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        void UpdateResource(IPropertyObject propertyObject);
    }
}
