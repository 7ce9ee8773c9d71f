using Bellero.DomainLayer.Interface.Models.Resource;

namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines members for image object factory
    /// </summary>
    public interface IImageObjectFactory
    {
        /// <summary>
        /// Creates image object
        /// </summary>
        /// <param name="path">path of image</param>
        /// <returns>created image object</returns>
        IImageObject CreateImageObject(string path);
    }
}
