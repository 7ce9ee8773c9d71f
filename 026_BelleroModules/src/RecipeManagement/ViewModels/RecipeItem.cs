/*
 * Grid row view model for a recipe, shaped like GroupItem. Label and Description use the base
 * value helpers, and Id is read straight from the wrapped object.
 */
using Bellero.Core.TabManagement;
using Bellero.Shared;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;
    /// <summary>
    /// The alias above pins Recipe to the domain type for the generic argument and the constructor.
    /// </summary>
    internal sealed class RecipeItem : GridViewItem<Recipe>
    {
        #region Construction

        public RecipeItem(Recipe recipe) : base(recipe)
        {
            
        }

        #endregion

        #region Properties

        public string Label
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public string Description
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public long Id => PropertyObject.Id;

        #endregion
    }
}
