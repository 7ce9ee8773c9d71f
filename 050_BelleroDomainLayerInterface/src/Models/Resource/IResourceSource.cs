using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Resource
{
    /// <summary>
    ///     Represents resource source
    /// </summary>
    public interface IResourceSource: IDictionarySerializer
    {
        /// <summary>
        ///     Gets the resource value.
        /// </summary>
        /// <returns>A copy of the resource.</returns>
        object GetValue();

        /// <summary>
        ///     Sets the resource value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetValue(object value);

        /// <summary>
        ///     Gets the resource ID
        /// </summary>
        /// <value>The resource ID.</value>
        int ResourceID { get; }

        /// <summary>
        ///     Gets the type.
        /// </summary>
        /// <value>The type.</value>
        string Type { get; }

        /// <summary>
        ///     Deeps  copies the current Resource Source.
        /// </summary>
        /// <returns>IResourceSource.</returns>
        IResourceSource Clone();
    }
}
