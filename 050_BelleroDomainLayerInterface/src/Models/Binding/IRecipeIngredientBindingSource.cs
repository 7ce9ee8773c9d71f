using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents Recipe Ingredient Binding Source.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Binding.IBindingSource" />
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IDictionarySerializer" />
    /// <seealso cref="System.IDisposable" />
    public interface IRecipeIngredientBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets or sets the name of the ingredient lua.
        /// </summary>
        /// <value>The name of the ingredient lua.</value>
        string IngredientLuaName { get; set; }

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
