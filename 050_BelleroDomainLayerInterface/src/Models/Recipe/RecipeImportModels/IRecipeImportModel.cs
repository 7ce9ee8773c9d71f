namespace Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels
{
    /// <summary>
    /// Represents Recipe Import Model.
    /// </summary>
    public interface IRecipeImportModel
    {
        /// <summary>
        /// Gets the recipe name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the recipe identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets the recipe label.
        /// </summary>
        string Label { get; set; }
    }
}
