namespace Bellero.DomainLayer.Interface.Helpers
{
    /// <summary>
    /// Value type holding one row that joins a recipe ingredient to its family and group.
    /// </summary>
    public struct RecipeIngredientInfo
    {
        #region Fields

        /// <summary>
        /// Recipe ingredient name column
        /// </summary>
        public string IngredientName;

        /// <summary>
        /// Recipe family id column
        /// </summary>
        public int RecipeFamilyId;

        /// <summary>
        /// Recipe family name column
        /// </summary>
        public string RecipeFamilyName;

        /// <summary>
        /// Recipe group id column
        /// </summary>
        public int RecipeGroupId;

        /// <summary>
        /// Recipe group name column
        /// </summary>
        public string RecipeGroupName;
        #endregion
    }
}
