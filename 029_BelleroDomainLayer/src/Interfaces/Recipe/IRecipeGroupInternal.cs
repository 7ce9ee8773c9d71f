/*
 * Extends the public recipe group contract with internal members that edit its ingredient list and
 * update the group for new ingredients, new recipes and pasted recipes.
 */
namespace Bellero.DomainLayer.Interfaces.Recipe
{
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Models.Recipe;

    internal interface IRecipeGroupInternal : IRecipeGroup
    {
        /// <summary>
        /// Returned as the concrete collection type, not an interface.
        /// </summary>
        IngredientObservableCollection IngredientObservableCollection { get; }

        void AddIngredient(IIngredient ingredient);

        IIngredient FindIngredientsByName(string ingredientName);

        int IndexOfIngredient(IIngredient ingredient);

        /// <summary>
        /// Takes the position first, so a caller can pair it with IndexOfIngredient.
        /// </summary>
        void InsertIngredient(int index, IIngredient ingredient);

        void RemoveIngredient(IIngredient ingredient);

        void UpdateForNewIngredients(System.Collections.Generic.IEnumerable<IIngredient> newIngredients);

        void UpdateForNewRecipes(System.Collections.Generic.ICollection<IRecipe> newRecipes);

        void UpdatePastedRecipes(string copiedRecipeName, IRecipe pastedRecipe);
    }
}
