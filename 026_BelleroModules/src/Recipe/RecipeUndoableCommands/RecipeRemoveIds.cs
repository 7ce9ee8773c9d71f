/*
 * Pairs a family ID with a group ID; undo arguments and commands hold these as values in an
 * int-keyed dictionary.
 */
namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    public class RecipeRemoveIds
    {
        #region Local Variables

        public int FamilyID;
        public int GroupID;

        #endregion Local Variables
    }
}
