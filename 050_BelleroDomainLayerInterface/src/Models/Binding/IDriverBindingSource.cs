using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents a driver binding source.
    /// </summary>
    public interface IDriverBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets or sets the property object.
        /// </summary>
        /// <value>The property object.</value>
        IPropertyObject SourceObject { get; set; }

        /// <summary>
        ///     Synchronizes the source object with the actual object from the <see cref="IEquipment" /> object of
        ///     <see cref="SourceObject" />.
        /// </summary>
        /// <returns>Actual <see cref="IPropertyObject" />.</returns>
        IPropertyObject SynchronizeSourceObject();
    }
}
