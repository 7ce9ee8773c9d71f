using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents Graphic Object Binding Source.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Binding.IBindingSource" />
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IDictionarySerializer" />
    /// <seealso cref="System.IDisposable" />
    public interface IGraphicObjectBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets or sets the source object.
        /// </summary>
        /// <value>The source object.</value>
        IPropertyObject SourceObject { get; set; }

        /// <summary>
        ///     Gets or sets the source property.
        /// </summary>
        /// <value>The source property.</value>
        IProperty SourceProperty { get; set; }
    }
}
