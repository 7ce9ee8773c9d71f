/*
 * Binding-source entry for a recipe, adding family, group and ingredient details to the inherited
 * Id and Name.
 */
namespace Bellero.DomainLayer.Interface.Services.Binding
{
    public class RecipeBindingSourceKeyValuePair : BindingSourceKeyValuePair
    {
        public RecipeBindingSourceKeyValuePair()
        {
        }

        public int FamilyId { get; set; }

        public string FamilyName { get; set; }

        public int GroupId { get; set; }

        public string GroupName { get; set; }

        public string IngredientName { get; set; }

        /// <summary>
        /// Copies the five properties declared here into a new instance; the inherited Id and Name
        /// are not copied.
        /// </summary>
        public RecipeBindingSourceKeyValuePair Clone()
        {
            return new RecipeBindingSourceKeyValuePair()
            {
                FamilyId = this.FamilyId,
                FamilyName = this.FamilyName,
                GroupId = this.GroupId,
                GroupName = this.GroupName,
                IngredientName = this.IngredientName
            };
        }
    }
}
