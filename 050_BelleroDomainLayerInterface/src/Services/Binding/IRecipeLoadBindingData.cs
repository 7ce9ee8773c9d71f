using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    /// <summary>
    /// Binding sources for recipe families and ingredients loaded into the global screen.
    /// </summary>
    public interface IRecipeLoadBindingData
    {
        /// <summary>
        /// Clears the loaded recipe binding elements.
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Gets the Recipe Family binding source.
        /// </summary>
        /// <param name="targetId">The target identifier.</param>
        /// <param name="bindingTargetType">Type of the binding target.</param>
        /// <returns>IDictionary{System.String, Dictionary{System.String, IBindingSource}}.</returns>
        IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(int targetId, string bindingTargetType);

        /// <summary>
        /// Gets the Recipe Ingredient binding source.
        /// </summary>
        /// <param name="targetId">The target identifier.</param>
        /// <returns>IDictionary{System.String, Dictionary{System.String, IBindingSource}}.</returns>
        IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(RecipeIngredientInfo targetId);

        /// <summary>
        /// Loads the properties.
        /// </summary>
        /// <param name="deserializedProperties">The deserialized properties.</param>
        void LoadProperties(Dictionary<string, object> deserializedProperties);
    }
}
