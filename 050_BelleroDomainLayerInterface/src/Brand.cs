namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Brand Enum
    /// </summary>
    public enum Brand
    {
        /// <summary>
        /// The zallanex
        /// </summary>
        Zallanex = 0,

        /// <summary>
        /// The peltetro
        /// </summary>
        Peltetro = 1
    }
}
