/*
 * Provides the toolbar's add-family and add-group commands, which forward clicks to the universe
 * view model. Whenever that view model raises UpdateButtonsEvent, both commands re-query their
 * enabled state. Add-group is enabled only while CanCreateRecipeGroup is true, and add-family has
 * no condition.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;

    public sealed class RecipeToolBarViewModel : BindableBase
    {
        private RecipeUniverseItemViewModel recipeUniverseItemViewModel;

        public RecipeToolBarViewModel(RecipeUniverseItemViewModel recipeUniverseItemViewModel)
        {
            this.recipeUniverseItemViewModel = recipeUniverseItemViewModel;
            this.recipeUniverseItemViewModel.UpdateButtonsEvent -= new EventHandler(OnUpdateButtonsEvent);
            this.recipeUniverseItemViewModel.UpdateButtonsEvent += new EventHandler(OnUpdateButtonsEvent);
            AddFamilyCommand = new DelegateCommand(AddFamily);
            // The predicate reads the current CanCreateRecipeGroup each time the command
            // re-queries, which happens after RaiseCanExecuteChanged.
            AddGroupsCommand = new DelegateCommand(AddGroup, () => recipeUniverseItemViewModel.CanCreateRecipeGroup);
        }

        public DelegateCommand AddFamilyCommand { get; private set; }

        public DelegateCommand AddGroupsCommand { get; private set; }

        public void AddFamily()
        {
            recipeUniverseItemViewModel.OnNewRecipeFamilyClicked();
        }

        public void AddGroup()
        {
            recipeUniverseItemViewModel.OnNewRecipeGroupClicked();
        }

        /// <summary>
        /// Raised by the universe view model when its state changes, so the toolbar buttons pick up
        /// the new CanExecute results.
        /// </summary>
        private void OnUpdateButtonsEvent(object sender, EventArgs e)
        {
            AddGroupsCommand.RaiseCanExecuteChanged();
            AddFamilyCommand.RaiseCanExecuteChanged();
        }
    }
}
