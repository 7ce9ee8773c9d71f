/*
 * Defines checks that return whether ingredients or recipes may be added to a family and group by
 * a given count, and whether recipe groups may be imported or group counts pasted. It also has
 * methods that create limit and import-failure information.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;

namespace Bellero.DomainLayer.Services.Recipe.ApplicationLimit
{
    public interface IRecipeApplicationLimit
    {
        bool CanAddIngredients(int familyID, int groupID, int count);
        bool CanAddRecipe(int familyID, int groupID, int count);
        void CreateIngredientsMaxLimitInfo();
        void CreateRecipeLimitInfo();
        bool CanImport(ImportGroupChoice choice, IList<IRecipeGroupImportModel> recipeGroups, IRecipeFamily family);
        void CreateImportFailure();
        bool CanPast(IList<KeyValuePair<int, int>> newGroupCounts);
    }
}
