namespace Bellero.DomainLayer.Models.Binding
{
    /// <summary>
    /// Enum that defines Binding type types.
    /// </summary>
    public enum BindingLuaObject
    {
        /// <summary>
        /// Variables binding attribute.
        /// </summary>
        Variables = 0,

        /// <summary>
        /// Container binding attribute.
        /// </summary>
        Container = 1,

        /// <summary>
        /// Recipes binding attribute.
        /// </summary>
        Recipes = 2,

        /// <summary>
        /// Alarm binding attribute.
        /// </summary>
        Alarm = 3,

        /// <summary>
        /// Target binding attribute.
        /// </summary>
        Target = 4
    }
}
