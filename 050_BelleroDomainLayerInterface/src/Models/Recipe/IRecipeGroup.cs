using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// Represents recipe group.
    /// </summary>
    public interface IRecipeGroup: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the recipe description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the family identifier.
        /// </summary>
        int FamilyID { get; set; }

        /// <summary>
        /// Gets the recipe identifier.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets the Ingredients.
        /// </summary>
        IEnumerable<IIngredient> Ingredients { get; }

        /// <summary>
        /// Gets the recipe label.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets or sets the recipes.
        /// </summary>
        List<IRecipe> Recipes { get; set; }

        void AddIngredient(IIngredient ingredient);
    }
}
