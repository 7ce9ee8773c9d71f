/*
 * Plain settable record of one imported recipe: name, numeric ID and label.
 */
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;

namespace Bellero.DomainLayer.Services.Recipe
{
    public class RecipeImportModel : IRecipeImportModel
    {
        public string Name { get; set; }
        public int ID { get; set; }
        public string Label { get; set; }
    }
}
