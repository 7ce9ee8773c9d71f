using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Resource
{
    /// <summary>
    ///     Represents resource value
    /// </summary>
    public interface IResourceValue
        : IPropertyValue, IValueContainer
    {
        /// <summary>
        ///     Gets the source.
        /// </summary>
        /// <value>The source.</value>
        IResourceSource Source { get; }

        /// <summary>
        ///     Gets the type.
        /// </summary>
        /// <value>The type.</value>
        string Type { get; }
    }
}
