/*
 * Builds the recipe tab view model for a recipe universe item type by resolving a named
 * registration from the Unity container, keyed by the view model's class name. Families get a
 * family view model. Groups get a group view model that carries an ingredient view model as its
 * inner view. Every other item type gets the control view model, and the result is null whenever
 * the resolved object is not an IRecipeTabViewModel.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using Bellero.Infrastructure.Defines;
    using Bellero.Modules.Recipe.Interfaces;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using Bellero.SharedInterfaces.Interfaces;

    public class RecipeViewModelFactory : IRecipeViewModelFactory
    {
        #region Fields

        /// <summary>
        /// Container kept from construction; every lookup in Create goes through it.
        /// </summary>
        private IUnityContainer mContainer;

        #endregion

        #region Constructors and Destructors

        public RecipeViewModelFactory(IUnityContainer container, ISelectedObjectViewModel selectedObjectViewModel, IEventAggregator eventAggregator)
        {
            this.mContainer = container;
        }

        #endregion

        #region Public Methods and Operators

        public IRecipeTabViewModel Create(RecipeUniverseItems itemType)
        {
            IRecipeTabViewModel recipeViewModel = null;

            switch (itemType)
            {
                case RecipeUniverseItems.eRecipeFamily:
                    recipeViewModel = this.mContainer.Resolve<object>(typeof(RecipeFamilyViewModel).Name) as IRecipeTabViewModel;
                    break;

                case RecipeUniverseItems.eRecipeGroup:
                    recipeViewModel = this.mContainer.Resolve<object>(typeof(RecipeGroupViewModel).Name) as IRecipeTabViewModel;

                    // The as cast yields null for an object that is not a tab view model, so the
                    // inner view and recipe type are set only on a real instance.
                    if (recipeViewModel != null)
                    {
                        // A group screen shows ingredients as its inner view and is marked with
                        // the Ingredient recipe type.
                        recipeViewModel.CurrentViewModel = this.mContainer.Resolve<object>(typeof(RecipeIngredientViewModel).Name) as IRecipeTabViewModel;
                        recipeViewModel.CurrentRecipeType = Bellero.SharedInterfaces.Defines.RecipeTypes.Ingredient;
                    }
                    break;

                default:
                    // Any item type other than family or group resolves the control view model.
                    recipeViewModel = this.mContainer.Resolve<object>(typeof(RecipeControlViewModel).Name) as IRecipeTabViewModel;
                    break;
            }

            return recipeViewModel;
        }

        #endregion
    }
}
