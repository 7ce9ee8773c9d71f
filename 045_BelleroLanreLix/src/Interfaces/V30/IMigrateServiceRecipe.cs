/*
 * Recipe migration step that also looks up recipe families by name and recipe groups by name
 * within a family id.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateServiceRecipe : IMigrateService
    {
        IRecipeFamily GetRecipeFamilyByName(string recipeFamilyByName);

        IRecipeGroup GetRecipeGroupByName(string recipeGroupByName, int familyId);
    }
}
