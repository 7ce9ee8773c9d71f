using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels
{
    /// <summary>
    /// Represents Recipe Value Import Model.
    /// </summary>
    public interface IIngredientImportModel
    {
        /// <summary>
        /// Gets the ingredient order.
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// Gets the ingredient name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the input maximum value.
        /// </summary>
        string InputMax { get; set; }

        /// <summary>
        /// Gets the input minumum value.
        /// </summary>
        string InputMin { get; set; }

        /// <summary>
        /// Input mode enabled
        /// </summary>
        bool InputMode { get; set; }

        /// <summary>
        /// Gets the ingredient label.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Overwrite input range
        /// </summary>
        bool OverwriteInputRange { get; set; }

        /// <summary>
        /// Gets the recipe values.
        /// </summary>
        List<IRecipeValueImportModel> RecipeValues { get; set; }

        /// <summary>
        /// Gets the ingredient value.
        /// </summary>
        string Value { get; set; }
    }
}
