/*
 * Extends IRecipeFamily with internal calls to add and remove recipe groups and to find them by id
 * or by name.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;

namespace Bellero.DomainLayer.Interfaces.Recipe
{
    internal interface IRecipeFamilyInternal : IRecipeFamily
    {
        void AddRecipeGroup(IRecipeGroup group);

        IRecipeGroup FindRecipeGroupById(int recipeGroupId);

        IRecipeGroup FindRecipeGroupByName(string groupName);

        void RemoveRecipeGroup(IRecipeGroup recipeGroup);
    }
}
