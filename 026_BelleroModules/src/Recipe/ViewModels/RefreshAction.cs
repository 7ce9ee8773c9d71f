/*
 * Lists four refresh kinds: reload all, variable change, recipe rename, recipe delete.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    public enum RefreshAction { ReloadAll, VariableChange, RecipeRename, RecipeDelete }
}
