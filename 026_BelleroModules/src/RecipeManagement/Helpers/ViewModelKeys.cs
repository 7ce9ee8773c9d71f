/*
 * Exposes fixed string keys naming the recipe-management view models, one per editor, container,
 * toolbar and binding selector, each getter returning the same literal on every call. Each key
 * string equals its property name without the trailing Key, so renaming one without the other
 * breaks that match.
 */
namespace Bellero.Modules.RecipeManagement.Helpers
{
    internal static class ViewModelKeys
    {
        #region Static Fields and Constants

        internal static string IngredientEditorViewModelKey
        {
            get => "IngredientEditorViewModel";
        }

        internal static string RecipeEditorViewModelKey
        {
            get => "RecipeEditorViewModel";
        }

        internal static string RecipeContainerViewModelKey
        {
            get => "RecipeContainerViewModel";
        }

        internal static string ToolBarViewModelKey
        {
            get => "ToolBarViewModel";
        }

        internal static string FamilyEditorViewModelKey
        {
            get => "FamilyEditorViewModel";
        }

        internal static string GroupEditorViewModelKey
        {
            get => "GroupEditorViewModel";
        }

        internal static string RecipeBindingSelectorViewModelKey
        {
            get => "RecipeBindingSelectorViewModel";
        }


        #endregion
    }
}
