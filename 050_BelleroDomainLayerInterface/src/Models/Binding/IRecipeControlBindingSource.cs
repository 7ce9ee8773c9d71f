using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Recipe Control Binding Source.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Binding.IBindingSource" />
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IDictionarySerializer" />
    /// <seealso cref="System.IDisposable" />
    public interface IRecipeControlBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets the source object.
        /// </summary>
        /// <value>The source object.</value>
        IPropertyObject SourceObject { get; set; }

        /// <summary>
        ///     Gets the source property.
        /// </summary>
        /// <value>The source property.</value>
        IProperty SourceProperty { get; set; }
    }
}
