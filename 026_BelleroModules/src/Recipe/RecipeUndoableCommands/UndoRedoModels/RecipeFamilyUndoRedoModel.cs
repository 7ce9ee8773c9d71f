/*
 * Identifies a recipe family by ID; the undo arguments take a list of these when the object type
 * is RecipeFamily.
 */
namespace Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels
{
    public class RecipeFamilyUndoRedoModel
    {
        public int RecipeFamilyID { get; set; }
    }
}
