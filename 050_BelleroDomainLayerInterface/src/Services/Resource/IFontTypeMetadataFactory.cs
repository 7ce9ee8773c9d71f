using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Resource
{
    /// <summary>
    /// Defines members to access the text metadata
    /// </summary>
    public interface IFontTypeMetadataFactory
    {
        /// <summary>
        /// Gets the text type metadata
        /// </summary>
        /// <returns> Returns the text type metadata information</returns>
        Dictionary<int, string> GetMetadata();
    }
}
