/*
 * Declares the recipe factory for the family, group, recipe and ingredient models. Each model can
 * be cloned, created from an IDataRecord, or created from dictionary data placed into a
 * destination family id and group id. Families, groups and recipes can also be created empty from
 * an id, while an ingredient is created without one or bound to a variable name.
 */
using System.Collections.Generic;
using System.Data;

namespace Bellero.DomainLayer.Interface.Services.Recipe
{
    using Bellero.DomainLayer.Interface.Models.Recipe;

    public interface IRecipeFactory
    {
        IIngredient CloneIngredient(IIngredient ingredient);

        IRecipe CloneRecipe(IRecipe recipe);

        IRecipeFamily CloneRecipeFamily(IRecipeFamily recipeFamily);

        IRecipeGroup CloneRecipeGroup(IRecipeGroup recipeGroup);

        IIngredient CreateIngredient();

        IIngredient CreateIngredient(IDataRecord record);

        IIngredient CreateIngredientWithVariableBinding(string variableName);

        IRecipe CreateRecipe(int id);

        IRecipe CreateRecipe(int id, IDataRecord record);

        /// <summary>
        /// name is passed by ref, so the call may change the caller's name. Ingredient creation
        /// also takes the copied recipe values list and the recipe service.
        /// </summary>
        IIngredient CreateIngredientFromData(IDictionary<string, object> data, int destinationFamilyID, int destinationGroupID, List<IRecipeValue> copiedRecipeValues, IRecipeService recipeService, ref string name);

        IRecipeControl CreateRecipeControl();

        /// <summary>
        /// name and id are both passed by ref, so the call may change both in the caller.
        /// groupsData is a list of group dictionaries.
        /// </summary>
        IRecipeFamily CreateRecipeFamilyFromData(IDictionary<string, object> data, List<IDictionary<string, object>> groupsData, ref string name, ref int id);

        IRecipe CreateRecipeFromData(IDictionary<string, object> data, int destinationFamilyID, int destinationGroupID, ref string name, ref int id);

        /// <summary>
        /// Group creation also takes lists of recipe and ingredient dictionaries and a destination
        /// family id, with name and id passed by ref.
        /// </summary>
        IRecipeGroup CreateRecipeGroupFromData(IDictionary<string, object> data, int destinationFamilyID, List<IDictionary<string, object>> recipesData, List<IDictionary<string, object>> ingredientsData, ref string name, ref int id);

        IRecipeFamily CreateRecipeFamily(int id);

        IRecipeFamily CreateRecipeFamily(int id, IDataRecord record);

        IRecipeGroup CreateRecipeGroup(int id);

        IRecipeGroup CreateRecipeGroup(int id, IDataRecord record);
    }
}
