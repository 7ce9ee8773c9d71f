using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// Represents recipe value.
    /// </summary>
    public interface IRecipeValue : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the recipe.
        /// </summary>
        IRecipe Recipe { get; }

        /// <summary>
        /// Gets the recipe value text.
        /// </summary>
        string RecipeValueText { get; set; }

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns>Dictionary&lt;System.String, System.Object&gt;.</returns>
        IDictionary<string, object> GetSaveDictionary();
    }
}
