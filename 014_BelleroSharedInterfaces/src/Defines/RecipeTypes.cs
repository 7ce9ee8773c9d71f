namespace Bellero.SharedInterfaces.Defines
{
    /// <summary>
    /// The list and their numeric definitions of Recipe and Ingredient definitions supported
    /// </summary>
    public enum RecipeTypes
    {
        /// <summary>
        /// Ingredient is 0 and Recipe is 1; reordering changes any stored numeric values.
        /// </summary>
        Ingredient,
        Recipe
    }
}
