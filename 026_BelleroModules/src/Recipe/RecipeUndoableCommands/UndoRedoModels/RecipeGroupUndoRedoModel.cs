/*
 * Locates a recipe group by its family ID and group ID; the undo arguments take a list of these
 * for the RecipeGroup object type.
 */
namespace Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels
{
    public class RecipeGroupUndoRedoModel
    {
        #region Properties
        public int RecipeFamilyID { get; set; }
        public int RecipeGroupID { get; set; }
        #endregion
    }
}
