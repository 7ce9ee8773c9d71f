using Bellero.Modules.Recipe.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// Picks the template for a recipe tab from the view model's ItemType; any type other than
    /// family or group gets the recipe control template.
    /// </summary>
    public class RecipeConditionTypeSelector : DataTemplateSelector
    {
        /// <summary>
        /// Data template for recipe controls
        /// </summary>
        public DataTemplate RecipeControlTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Data template for recipe families
        /// </summary>
        public DataTemplate RecipeFamilyTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Data template for recipe groups
        /// </summary>
        public DataTemplate RecipeGroupTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Method called by the container to select a data template for recipe families, groups or controls based on what type
        /// the universe item is
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not IRecipeTabViewModel fall through to null, so WPF applies no
            // template chosen here.
            IRecipeTabViewModel viewModel = item as IRecipeTabViewModel;

            if (viewModel != null)
            {
                switch (viewModel.ItemType)
                {
                    case Infrastructure.Defines.RecipeUniverseItems.RECIPEFAMILY:
                        return RecipeFamilyTemplate;
                    case Infrastructure.Defines.RecipeUniverseItems.RECIPEGROUP:
                        return RecipeGroupTemplate;
                    // Every other item type, including ones added later, maps to the control
                    // template.
                    default:
                        return RecipeControlTemplate;
                }
            }
            return null;
        }

    }
}
