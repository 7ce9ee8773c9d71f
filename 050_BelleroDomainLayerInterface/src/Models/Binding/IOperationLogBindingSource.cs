using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Operation Log Binding Source
    /// </summary>
    public interface IOperationLogBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets or sets the property.
        /// </summary>
        /// <value>The property.</value>
        IProperty SourceProperty { get; set; }
    }
}
