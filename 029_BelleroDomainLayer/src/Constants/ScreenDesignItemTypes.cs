namespace Bellero.DomainLayer.Constants
{
    /// <summary>
    /// The base types of the items of the screen design, as a property object's BaseType names
    /// them.
    /// </summary>
    public static class ScreenDesignItemTypes
    {
        /// <summary>
        /// A screen: the root that a graphic object stands on.
        /// </summary>
        public const string Screen = "Screen";
    }
}
