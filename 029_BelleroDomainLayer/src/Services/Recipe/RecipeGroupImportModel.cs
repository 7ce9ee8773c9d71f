using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;

namespace Bellero.DomainLayer.Services.Recipe
{
    public class RecipeGroupImportModel : IRecipeGroupImportModel
    {
        /// <summary>
        /// Lists start empty so callers can add to them without null checks.
        /// </summary>
        public RecipeGroupImportModel()
        {
            this.Ingredients = new List<IIngredientImportModel>();
            this.Recipes = new List<IRecipeImportModel>();
        }

        public string Name { get; set; }

        /// <summary>
        /// Recipe Groupnr. in project file.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// List of ingredients for this RecipeGroup.
        /// </summary>
        public List<IIngredientImportModel> Ingredients { get; set; }

        /// <summary>
        /// This CsvExportString of this RecipeGroup; can be a translate label or plain text.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// List of recipes for this RecipeGroup.
        /// </summary>
        public List<IRecipeImportModel> Recipes { get; set; }
    }
}
