using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Models.Resource;

namespace Bellero.DomainLayer.Services.Resource
{
    /// <summary>
    /// This class is used to get ImageObject items.
    /// </summary>
    public class ImageObjectFactory : IImageObjectFactory
    {
        /// <summary>
        /// This method is used to create ImageObject based on the given parameter.
        /// </summary>
        /// <param name="path">Parameter to Create ImageObject</param>
        /// <returns>Returns ImageObject as IImageObject</returns>
        public IImageObject CreateImageObject(string path)
        {
            // The path is passed on unchanged, with no check here.
            return new ImageObject(path);
        }
    }
}
