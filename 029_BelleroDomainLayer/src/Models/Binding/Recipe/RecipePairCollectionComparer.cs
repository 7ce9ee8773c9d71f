using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Binding;
namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface.Services.Binding;

    /// <summary>
    /// Equality for recipe binding keys, compared by family id and name, group id and ingredient
    /// name. Two null arguments compare as unequal.
    /// </summary>
    public class RecipePairCollectionComparer : IEqualityComparer<RecipeBindingSourceKeyValuePair>
    {
        /// <summary>
        /// Equalses the given x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>Return true if equal</returns>
        public bool Equals(RecipeBindingSourceKeyValuePair x, RecipeBindingSourceKeyValuePair y)
        {
            return x != null && y != null && x.FamilyId == y.FamilyId && x.FamilyName == y.FamilyName && x.GroupId == y.GroupId && x.IngredientName == y.IngredientName;
        }

        /// <summary>
        /// Returns the hash code of the given pair.
        /// </summary>
        /// <param name="obj">The pair.</param>
        /// <returns>The hash code.</returns>
        public int GetHashCode(RecipeBindingSourceKeyValuePair obj)
        {
            // Leaves out GroupName, which Equals does not compare, so equal pairs hash alike.
            var hashCode = obj.FamilyId ^ obj.GroupId ;
            if (obj.FamilyName != null) hashCode ^= obj.FamilyName.GetHashCode();
            if (obj.IngredientName!=null) hashCode ^= obj.IngredientName.GetHashCode();
            return hashCode;
        }
    }
}
