namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of an item in the recipe universe.
    /// </summary>
    public enum RecipeUniverseItems
    {
        Directory,
        Family,
        FAMILY,
        RECIPEFAMILY,
        eRecipeFamily,
        Group,
        GROUP,
        RECIPEGROUP,
        eRecipeGroup,
        RecipeGroup,
        RecipeGroupItem,
        Control,
        RECIPECONTROL,
        RECIPE_CONTROL,
        RECIPEPARENT,
        Ingredients,
        EndUniverseItem,
    }
}
