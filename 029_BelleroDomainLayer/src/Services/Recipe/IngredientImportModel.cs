/*
 * Carries one imported ingredient: its order, name, label, input range as text, input mode and
 * range-override flags, value, and its values per recipe.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;

namespace Bellero.DomainLayer.Services.Recipe
{
    public class IngredientImportModel : IIngredientImportModel
    {
        public IngredientImportModel()
        {
            // Starts empty so values can be added without a null check.
            this.RecipeValues = new List<IRecipeValueImportModel>();
        }

        public int Order { get; set; }

        public string Name { get; set; }

        public string InputMax { get; set; }

        public string InputMin { get; set; }

        public bool InputMode { get; set; }

        public string Label { get; set; }

        public bool OverwriteInputRange { get; set; }

        public List<IRecipeValueImportModel> RecipeValues { get; set; }

        public string Value { get; set; }
    }
}
