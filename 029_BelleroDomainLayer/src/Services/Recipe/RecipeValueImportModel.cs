/*
 * Pairs an imported recipe with the text of one value given for it.
 */
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;

namespace Bellero.DomainLayer.Services.Recipe
{
    public class RecipeValueImportModel : IRecipeValueImportModel
    {
        public IRecipeImportModel Recipe { get; set; }
        public string RecipeValueText { get; set; }
    }
}
