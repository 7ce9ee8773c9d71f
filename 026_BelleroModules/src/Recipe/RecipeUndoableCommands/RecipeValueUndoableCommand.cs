/*
 * Records one recipe value change for an ingredient, keeping both the old and the new string. Redo
 * writes the new one and undo the old one through the recipe service, and each then raises the
 * update event for the same family, group, recipe and ingredient.
 */
using Bellero.DomainLayer.Interface.Services.Recipe;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;

namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    public class RecipeValueUndoableCommand : UndoableCommand
    {
        private int familyID;
        private int groupID;
        private string ingredientName;
        private string newRecipeValue;
        private string oldRecipeValue;
        private int recipeID;
        public IDictionary<int, RecipeRemoveIds> Ids { get; private set; }
        private IRecipeService _service;

        public RecipeValueUndoableCommand(int familyID, int groupID, int recipeID, 
                                                                     string ingredientName, string newRecipeValue, string oldRecipeValue, 
                                                                     IRecipeService service, Dictionary<int, RecipeRemoveIds> ids)
        {          
            Ids = ids;
            this.ingredientName = ingredientName;
            this.familyID = familyID;
            this.groupID = groupID;
            this.recipeID = recipeID;
            this.oldRecipeValue = oldRecipeValue;
            this._service = service;
            this.newRecipeValue = newRecipeValue;
        }

        /// <summary>
        /// Both directions write the value first and raise the update event second, so listeners
        /// see the value already stored.
        /// </summary>
        protected override void ConcreteRedo()
        {
            _service.UndoRedoRecipeValues(familyID, groupID, recipeID, ingredientName, newRecipeValue);
            _service.RaiseEventForUpdateRecipeValue(familyID, groupID, recipeID, ingredientName);
        }

        protected override void ConcreteUndo()
        {
            _service.UndoRedoRecipeValues(familyID, groupID, recipeID, ingredientName, oldRecipeValue);
            _service.RaiseEventForUpdateRecipeValue(familyID, groupID, recipeID, ingredientName);
        }
    }
}
