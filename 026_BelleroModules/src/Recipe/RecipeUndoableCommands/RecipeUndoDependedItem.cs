/*
 * Holds one value's old and new state for undo; when IsRecipeValue is set, PropertyName carries a
 * recipe ID rather than a property name.
 */
namespace Bellero.Modules.Recipe.RecipeUndoableCommands
{
    public class RecipeUndoDependedItem
    {
        #region Local Variables

        public object PropertyName;
        public object OldValue;
        public object NewValue;
        public bool IsRecipeValue;

        #endregion Local Variables
    }
}
