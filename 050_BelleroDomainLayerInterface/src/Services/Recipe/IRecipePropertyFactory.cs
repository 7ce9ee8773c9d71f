/*
 * Declares the recipe property factory. It returns property lists per RecipeObjectTypes value for
 * shared and default properties, a collection for a given type built from an IDataRecord, and
 * collections for a given family, group, recipe or ingredient model.
 */
using System.Collections.Generic;
using System.Data;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.Recipe
{
    public interface IRecipePropertyFactory
    {
        IList<IProperty> SharedDefaults(RecipeEnums.RecipeObjectTypes recipeType);

        IList<IProperty> GetDefaultProperties(RecipeEnums.RecipeObjectTypes recipeType);

        IPropertyCollection GetIngredientProperties(IIngredient ingredient);

        /// <summary>
        /// Takes a variable name in addition to the ingredient, like
        /// CreateIngredientWithVariableBinding in the recipe factory.
        /// </summary>
        IPropertyCollection GetIngredientPropertiesWithVariableBinding(IIngredient ingredient, string variableName);

        IPropertyCollection GetProperties(RecipeEnums.RecipeObjectTypes recipeType, IDataRecord record);

        IPropertyCollection GetRecipeFamilyProperties(IRecipeFamily recipeFamily);

        IPropertyCollection GetRecipeGroupProperties(IRecipeGroup recipeGroup);

        IPropertyCollection GetRecipeProperties(IRecipe recipe);
    }
}
