/*
 * Picks the editor template for each cell of a recipe ingredient grid. It maps the cell's row to
 * an ingredient item and matches the column title to one of that item's recipe keys by name. It
 * then asks TemplateCreator for a combo box when the variable type is BOOL and the grid's
 * DataContext is the ingredient view model, and for a text box otherwise. It returns null when the
 * container is not a DataCell, the row item is not an ingredient item, or no recipe name matches
 * the title.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    using Xceed.Wpf.DataGrid;

    [CoverageExcludeAttribute]
    public class TemplateSelector : DataTemplateSelector
    {
        #region Fields

        /// <summary>
        /// Found from the first cell handled and reused on every later call.
        /// </summary>
        private DataGridControl dataGridControl;

        #endregion

        #region Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container == null)
            {
                return null;
            }

            var cell = container as DataCell;
            if (cell == null)
            {
                return null;
            }

            if (this.dataGridControl == null)
            {
                this.dataGridControl = VisualHelpers.FindVisualParent<DataGridControl>(cell.ParentRow);
            }

            var recipeIngredientViewModel = this.dataGridControl.GetItemFromContainer(cell.ParentRow) as RecipeIngredientItemViewModel;

            if (recipeIngredientViewModel == null)
            {
                return null;
            }

            var variableType = recipeIngredientViewModel.VariableType;

            // Column titles are compared to recipe names with object Equals and the first match
            // wins; a column titled X picks the recipe key named X.
            var recipe = recipeIngredientViewModel.RecipeValues.Keys.FirstOrDefault(x => Equals(x.Name, cell.ParentColumn.Title));

            if (recipe == null)
            {
                return null;
            }

            switch (variableType)
            {
                case Bellero.DomainLayer.Interface.VariableTypes.BOOL:
                    var viewModel = this.dataGridControl.DataContext as RecipeIngredientViewModel;
                    if (viewModel != null)
                    {
                        return TemplateCreator.CreateComboBoxCellContentTemplate(recipe, viewModel.RecipeBoolValues);
                    }
                    // A BOOL item whose grid DataContext is not the ingredient view model falls
                    // through to the text box.
                    break;
            }

            return TemplateCreator.CreateTextBoxCellContentTemplate(recipe);
        }

        #endregion
    }
}
