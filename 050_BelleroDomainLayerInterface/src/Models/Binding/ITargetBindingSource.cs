using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents a target binding source.
    /// </summary>
    public interface ITargetBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets or sets the property object.
        /// </summary>
        /// <value>The property object.</value>
        IPropertyObject SourceObject { get; set; }

        /// <summary>
        ///     Gets or sets the property.
        /// </summary>
        /// <value>The property.</value>
        IProperty SourceProperty { get; set; }
    }
}
