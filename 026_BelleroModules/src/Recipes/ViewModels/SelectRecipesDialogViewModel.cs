/*
 * Builds the recipe list for a select-recipes dialog and returns the names the user ticked.
 * _recipeListwithCheck is the full master list, and _recipeList is what the view shows: the same
 * items at first, then a filtered subset. Before each filter and before SelectedRecipesForColumns
 * is read, selected rows from the shown list are written back into the master list at their
 * positions. This keeps ticks made while a filter is active.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Microsoft.Practices.Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.Modules.Recipes.ViewModels
{
   public class SelectRecipesDialogViewModel : BindableBase
    {

        #region Fields

        private string _filter;
        private bool _isSelectedAll;
        private List<RecipePopupInfo> _recipeList;
        /// <summary>
        /// Master list in the order of allRecipes; filtering never removes items from it.
        /// </summary>
        private List<RecipePopupInfo> _recipeListwithCheck;

        #endregion Fields

        #region Constructor

        public SelectRecipesDialogViewModel(IList<IRecipe> allRecipes,IList<IRecipe> columnRecipes)
        {
            _recipeList = new List<RecipePopupInfo>();
            _recipeListwithCheck = new List<RecipePopupInfo>();
            CreateRecipesList(allRecipes, columnRecipes);
            // An empty filter matches every name, so clearing the filter shows all rows again.
            _filter = "";
        }
        #endregion Constructor

        #region Properties

        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                FilterRecipeList();
            }
        }

        public bool IsSelectedAll
        {
            get { return _isSelectedAll; }
            set
            {
                if (_isSelectedAll != value)
                {
                    _isSelectedAll = value;
                    // Both lists are set because after filtering they can hold different items.
                    // Each assignment goes through RecipePopupInfo.IsSelected, so select-all still
                    // stops at the shared 30-row cap.
                    _recipeListwithCheck.ForEach(x => x.IsSelected = _isSelectedAll);
                    _recipeList.ForEach(x => x.IsSelected = _isSelectedAll);
                    OnPropertyChanged(() => IsSelectedAll);
                    OnPropertyChanged(() => RecipeList);
                }
            }
        }

        public IList<RecipePopupInfo> RecipeList
        {
            get
            {
                return _recipeList;
            }
        }
        public List<string> SelectedRecipesForColumns
        {
            get { return PrepareRecipesForColumns(); }
        }

        #endregion Properties

        #region Methods
         
        private void CreateRecipesList(IList<IRecipe> allRecipes, IList<IRecipe> columnRecipes)
        {
            // Resets the shared selection counter so preselection starts from zero. Rows whose
            // name matches a column recipe are preselected, and any matches beyond 30 stay
            // unselected.
            RecipePopupInfo.count = 0;
            foreach (var recipe in allRecipes)
            {
                RecipePopupInfo info = new RecipePopupInfo();
                info.RecipeName = recipe.Name;
                if (columnRecipes.Where(x => x.Name == recipe.Name).Any())
                {
                    info.IsSelected = true;
                }
                _recipeList.Add(info);

            }

            foreach (var item in _recipeList)
            {
                _recipeListwithCheck.Add(item);
            }
        }

        private void FilterRecipeList()
        {
            foreach (var item in _recipeList.Where(x => x.IsSelected))
            {
                // Finds the master entry with the same name and puts the shown item at that index;
                // with duplicate names, only the first match is replaced.
                RecipePopupInfo itemtoRemove = _recipeListwithCheck.Where(x => x.RecipeName == item.RecipeName).FirstOrDefault();
                int index = _recipeListwithCheck.IndexOf(itemtoRemove);
                if (index != -1)
                {
                    _recipeListwithCheck.RemoveAt(index);
                    _recipeListwithCheck.Insert(index, item);
                }
            }
            // The match is a case-insensitive substring test. For example, filter "ch" keeps
            // "Cheese" and "Peach" but not "Bread".
            _recipeList = _recipeListwithCheck.Where(x => x.RecipeName.ToUpperInvariant().Contains(Filter.ToUpperInvariant())).ToList();
            OnPropertyChanged(() => RecipeList);
        }

        /// <summary>
        /// Uses the same write-back as FilterRecipeList, then collects the names of selected master
        /// entries in master order, so selections hidden by the current filter are included.
        /// </summary>
        private List<string> PrepareRecipesForColumns()
        {
            foreach (var item in _recipeList.Where(x => x.IsSelected))
            {
                RecipePopupInfo itemtoRemove = _recipeListwithCheck.Where(x => x.RecipeName == item.RecipeName).FirstOrDefault();
                int index = _recipeListwithCheck.IndexOf(itemtoRemove);
                if (index != -1)
                {
                    _recipeListwithCheck.RemoveAt(index);
                    _recipeListwithCheck.Insert(index, item);
                }
            }
            List<string> recipeNames = null;
            if (_recipeListwithCheck != null)
            {
                recipeNames = new List<string>();
                foreach (var item in _recipeListwithCheck.Where(x => x.IsSelected))
                {
                    recipeNames.Add(item.RecipeName);
                }
                return recipeNames;
            }
            return null;
        }

        #endregion Methods
    }
}
