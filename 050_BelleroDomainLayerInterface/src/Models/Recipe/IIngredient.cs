using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// Represents recipe group.
    /// </summary>
    public interface IIngredient: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the ingredient description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets the family identifier.
        /// </summary>
        int FamilyID { get; set; }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        int GroupID { get; set; }

        /// <summary>
        /// Gets the input maximum.
        /// </summary>
        string InputMax { get; set; }

        /// <summary>
        /// Gets the input minimum.
        /// </summary>
        string InputMin { get; set; }

        /// <summary>
        /// Input mode enabled
        /// </summary>
        bool InputMode { get; set; }

        /// <summary>
        /// Gets the internal identifier.
        /// </summary>
        int InternalId { get; set; }

        /// <summary>
        /// Gets the ingredient label.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets the order of the ingredient.
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// Overwrite input range
        /// </summary>
        bool OverwriteInputRange { get; set; }

        /// <summary>
        /// Gets the recipe values.
        /// </summary>
        IEnumerable<IRecipeValue> RecipeValues { get; }

        /// <summary>
        /// Gets the Ingredient value.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        IProperty VariableType { get; }

        /// <summary>
        /// Adds the recipe value.
        /// </summary>
        /// <param name="recipeValue"></param>
        void AddRecipeValue(IRecipeValue recipeValue);

        /// <summary>
        /// Clears recipe values.
        /// </summary>
        void ClearRecipeValues();

        /// <summary>
        /// Removes the recipe value.
        /// </summary>
        /// <param name="recipeValue"></param>
        void RemoveRecipeValue(IRecipeValue recipeValue);

        /// <summary>
        /// Updates the error on recipe name change.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="oldName">The old name.</param>
        void UpdateErrorOnRecipeNameChange(string newName, string oldName);
    }
}
