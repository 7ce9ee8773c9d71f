namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Represents an interface for Provide the Brand.
    /// </summary>
    public interface IBrandProvider
    {
        /// <summary>
        /// Gets the brand.
        /// </summary>
        /// <returns>Brand name</returns>
        Brand GetBrand();
    }
}
