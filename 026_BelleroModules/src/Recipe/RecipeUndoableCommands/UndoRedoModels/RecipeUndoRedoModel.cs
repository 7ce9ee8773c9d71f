/*
 * Locates a recipe by family ID, group ID and recipe ID; the undo arguments take a list of these
 * when the object type is Recipe.
 */
namespace Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels
{
    public class RecipeUndoRedoModel
    {
        #region Properties

        public int RecipeFamilyID { get; set; }

        public int RecipeGroupID { get; set; }

        public int RecipeID { get; set; }

        #endregion Properties
    }
}
