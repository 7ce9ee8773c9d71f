namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines members related to resource access
    /// </summary>
    public interface IAccessResource
    {
        /// <summary>
        /// Gets the resource path for the given resource id
        /// </summary>
        /// <param name="resourceId">id of the resource</param>
        /// <returns>the path of the resource</returns>
        string GetResourcePath(int resourceId);
    }
}
