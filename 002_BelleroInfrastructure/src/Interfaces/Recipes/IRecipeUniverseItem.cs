#region USING DIRECTIVES

using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure.Defines;

#endregion

namespace Bellero.Infrastructure.Interfaces.Recipes
{
    /// <summary>
    /// Project tree item of the recipe module; ItemType tells which kind of recipe node it is.
    /// </summary>
    public interface IRecipeUniverseItem : IUniverseItem
    {
        #region PROPERTIES

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>The type of the item.</value>
        RecipeUniverseItems ItemType { get; }

        #endregion PROPERTIES
    }
}
