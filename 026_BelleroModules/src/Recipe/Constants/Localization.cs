/*
 * Holds localization keys for the recipe and ingredient toolbar labels.
 */
namespace Bellero.Modules.Recipe.Constants
{
    public static class Localization
    {
        public const string RecipeTypes_Recipe = "TBL_TOOLBAR_LABEL_RECIPE";
        public const string RecipeTypes_Ingredient = "TBL_TOOLBAR_LABEL_INGREDIENT";
    }
}
