using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels
{
    /// <summary>
    /// Represents RecipeGroup Import Model.
    /// </summary>
    public interface IRecipeGroupImportModel
    {
        /// <summary>
        /// Gets the group name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets the ingredients.
        /// </summary>
        List<IIngredientImportModel> Ingredients { get; set; }

        /// <summary>
        /// Gets the recipe label.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets the recipes.
        /// </summary>
        List<IRecipeImportModel> Recipes { get; set; }
    }
}
