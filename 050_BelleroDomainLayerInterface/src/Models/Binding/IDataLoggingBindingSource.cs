using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Data Logging Binding Source
    /// </summary>
    public interface IDataLoggingBindingSource : IBindingSource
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

        /// <summary>
        ///     Synchronizes the source object with the actual object from the <see cref="ILoggingRecord" /> object of
        ///     <see cref="SourceObject" />.
        /// </summary>
        /// <returns>The actual <see cref="IPropertyObject" />.</returns>
        IPropertyObject SynchronizeSourceObject();

        /// <summary>
        ///     Synchronizes the source property with the actual property from the <see cref="ILoggingRecord" /> object of
        ///     <see cref="SourceObject" />.
        /// </summary>
        void SynchronizeSourceProperty();
    }
}
