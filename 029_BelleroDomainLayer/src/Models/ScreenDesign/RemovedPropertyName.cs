namespace Bellero.DomainLayer.Models.ScreenDesign
{
    /// <summary>
    /// This class provides a list of property names of removed properties.
    /// </summary>
    public static class RemovedPropertyName
    {
        /// <summary>
        /// Angle property.
        /// </summary>
        public const string Angle = "Angle";
    }
}
