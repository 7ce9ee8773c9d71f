/*
 * Locates an ingredient by family ID, group ID and ingredient name; the undo arguments take a list
 * of these for the Ingredient object type.
 */
namespace Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels
{
    public class RecipeIngredientUndoRedoModel
    {
        #region Properties
        public int RecipeFamilyID { get; set; }
        public int RecipeGroupID { get; set; }
        public string RecipeIngredientName { get; set; }
        #endregion
    }
}
