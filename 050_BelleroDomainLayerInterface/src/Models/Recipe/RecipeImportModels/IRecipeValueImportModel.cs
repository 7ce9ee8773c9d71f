namespace Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels
{
    /// <summary>
    /// Represents Recipe Value Import Model.
    /// </summary>
    public interface IRecipeValueImportModel
    {
        /// <summary>
        /// Gets the recipe.
        /// </summary>
        IRecipeImportModel Recipe { get; set; }

        /// <summary>
        /// Gets the recipe value text.
        /// </summary>
        string RecipeValueText { get; set; }
    }
}
