using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Variable Binding Source
    /// </summary>
    public interface IVariableBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets the source property object.
        /// </summary>
        /// <value>The source property object.</value>
        IPropertyObject SourceObject { get; }

        /// <summary>
        ///     Gets the source property.
        /// </summary>
        /// <value>The source property.</value>
        IProperty SourceProperty { get; }
    }
}
