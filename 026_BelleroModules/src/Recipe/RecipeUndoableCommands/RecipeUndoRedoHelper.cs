/*
 * Records and refreshes the ingredient values that change together with an edited property, so an
 * undo step can restore all of them. GetRecipeUndoDependedItems snapshots the current values with
 * OldValue equal to NewValue. Because of that, the order is: snapshot, apply the change, then call
 * UpdateNewValues so NewValue reflects the changed ingredient. Editing Value captures
 * OverwriteInputRange, InputMin, InputMax and each recipe value. Editing OverwriteInputRange
 * captures only InputMin and InputMax, and any other property yields an empty list.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    public static class RecipeUndoRedoHelper
    {
        #region Methods

        public static List<RecipeUndoDependedItem> GetRecipeUndoDependedItems(IIngredient ingredient, string propertyName)
        {
            List<RecipeUndoDependedItem> recipeUndoDependedItems = new List<RecipeUndoDependedItem>();

            if (propertyName == nameof(IIngredient.Value))
            {
                recipeUndoDependedItems.Add(new RecipeUndoDependedItem
                {
                    PropertyName = nameof(IIngredient.OverwriteInputRange),
                    OldValue = ingredient.OverwriteInputRange,
                    NewValue = ingredient.OverwriteInputRange
                });
                recipeUndoDependedItems.AddRange(CreateMinMaxtItems(ingredient));

                foreach (var recipeValue in ingredient.RecipeValues)
                {
                    recipeUndoDependedItems.Add(new RecipeUndoDependedItem
                    {
                        PropertyName = recipeValue.Recipe.ID,
                        OldValue = recipeValue.RecipeValueText,
                        NewValue = recipeValue.RecipeValueText,
                        IsRecipeValue = true
                    });
                }
            }
            else if (propertyName == nameof(IIngredient.OverwriteInputRange))
            {
                recipeUndoDependedItems.AddRange(CreateMinMaxtItems(ingredient));
            }

            return recipeUndoDependedItems;
        }

        private static IList<RecipeUndoDependedItem> CreateMinMaxtItems(IIngredient ingredient)
        {
            // The list always holds InputMin first and then InputMax, each with identical old and
            // new values until UpdateNewValues runs.
            return new List<RecipeUndoDependedItem>(2)
            {
                new RecipeUndoDependedItem
                {
                    PropertyName = nameof(IIngredient.InputMin),
                    OldValue = ingredient.InputMin,
                    NewValue = ingredient.InputMin,
                },
                new RecipeUndoDependedItem
                {
                    PropertyName = nameof(IIngredient.InputMax),
                    OldValue = ingredient.InputMax,
                    NewValue = ingredient.InputMax,
                }
            };
        }

        public static void UpdateNewValues(IIngredient ingredient, IList<RecipeUndoDependedItem> recipeUndoDependedItems)
        {
            foreach (var undoItem in recipeUndoDependedItems)
            {
                var propertyName = undoItem.PropertyName.ToString();

                // Recipe items are handled first, so a recipe ID is never compared against the
                // property names below.
                if (undoItem.IsRecipeValue)
                {
                    // A PropertyName that does not parse as an int leaves NewValue at its snapshot
                    // value.
                    if (int.TryParse(propertyName, out int recipeId))
                    {
                        // If no recipe with that ID remains on the ingredient, NewValue becomes an
                        // empty string instead of null.
                        undoItem.NewValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.ID == recipeId)?.RecipeValueText ?? string.Empty;
                    }
                }
                else if (propertyName == nameof(IIngredient.OverwriteInputRange))
                {
                    undoItem.NewValue = ingredient.OverwriteInputRange;
                }
                else if (propertyName == nameof(IIngredient.InputMax))
                {
                    undoItem.NewValue = ingredient.InputMax;
                }
                else if (propertyName == nameof(IIngredient.InputMin))
                {
                    undoItem.NewValue = ingredient.InputMin;
                }
            }
        }

        #endregion Methods
    }
}
