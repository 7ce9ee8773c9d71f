/*
 * Keeps the dynamic columns of an Xceed DataGridControl in step with a RecipeIngredientViewModel,
 * one column per non-null entry of its ColumnRecipes, appended after the first seven columns.
 * Those first seven are never removed by index. When the grid's DataContext changes, the new view
 * model is stored, its RefreshPage event is subscribed, and the dynamic columns are rebuilt. Later
 * RefreshPage events make targeted updates: refreshing cell templates, renaming a header, removing
 * columns by title, or rebuilding everything. One lazily created template selector and one
 * auto-filter style are shared by every dynamic column.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using Bellero.Utilities;
    using Xceed.Wpf.DataGrid;

    [CoverageExclude]
		public class DataGridBehavior : Behavior<DataGridControl>
    {
        /// <summary>
        /// Filled from the grid's DataContext in AssociatedObject_DataContextChanged, so it is null
        /// whenever the DataContext is not a RecipeIngredientViewModel.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register(
            "ViewModel", typeof(RecipeIngredientViewModel), typeof(DataGridBehavior));

        private TemplateSelector templateSelector;

        private System.Windows.Style style;

        public DataGridBehavior()
        {
        }

        private TemplateSelector TemplateSelector
        {
            // Created once and then reused, so every dynamic column holds this same instance;
            // UpdateTemplate relies on that when it reassigns it.
            get { return this.templateSelector ?? (this.templateSelector = new TemplateSelector()); }
        }

        private System.Windows.Style Style
        {
            // Only a non-null result is cached, so if the style lookup yields null it is loaded
            // again on the next access.
            get { return this.style ?? (this.style = this.CreateStyle()); }
        }

        private System.Windows.Style CreateStyle()
        {
            var dict = new ResourceDictionary();

				// Setting Source loads the dictionary from the pack URI at once; the keyed style
				// is then read from it.
				dict.Source = new Uri(Constants.PackUri.DataFilterStyle, UriKind.Absolute);
            var style = (Style)dict["AutoFilterControlStyleModified"];
            return style;
        }

        public RecipeIngredientViewModel ViewModel
        {
            get
            {
                return (RecipeIngredientViewModel)GetValue(ViewModelProperty);
            }

            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        protected override void OnAttached()
        {
            this.AssociatedObject.DataContextChanged += this.AssociatedObject_DataContextChanged;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.DataContextChanged -= this.AssociatedObject_DataContextChanged;
            // Only the view model held now is unsubscribed.
            if (this.ViewModel != null)
            {
                this.ViewModel.RefreshPage -= this.ViewModel_RefreshPage;
            }

            base.OnDetaching();
        }

        private void AssociatedObject_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            this.ViewModel = e.NewValue as RecipeIngredientViewModel;
            if (this.ViewModel != null)
            {
                // Removing before adding keeps a single subscription when the same view model
                // instance arrives again.
                this.ViewModel.RefreshPage -= this.ViewModel_RefreshPage;
                this.ViewModel.RefreshPage += this.ViewModel_RefreshPage;
                this.AddAllColumns();
            }
        }

        private void RemoveAllColumns()
        {
            if (this.AssociatedObject != null)
            {
                // Counting down from the last column to index 7 keeps the earlier indexes valid
                // while columns are removed. With 10 columns it removes 9, 8 and 7 and leaves
                // seven; with seven or fewer it does nothing.
                for (int index = this.AssociatedObject.Columns.Count - 1; index >= 7; index--)
                {
                    this.AssociatedObject.Columns.RemoveAt(index);
                }
            }
        }

        private void UpdateTemplate()
        {
            if (this.AssociatedObject != null)
            {
                for (var i = this.AssociatedObject.Columns.Count - 1; i >= 7; i--)
                {
                    var column = this.AssociatedObject.Columns[i];
                    // The selector is the same instance as before, so assigning it alone would
                    // change nothing; clearing it first forces the grid to pick cell templates
                    // again.
                    column.CellContentTemplateSelector = null;
                    column.CellContentTemplateSelector = this.TemplateSelector;
                }
            }
        }

        private void AddAllColumns()
        {
            // Clearing first prevents a rebuild from doubling the columns. ViewModel is not
            // null-checked below, because both callers only get here with a view model set.
            this.RemoveAllColumns();
            if (this.AssociatedObject != null)
            {
                var counter = 0;
                foreach (var model in this.ViewModel.ColumnRecipes)
                {
                    if (model != null)
                    {
                        var column = new Column();
                        // The counter grows only for non-null entries, so field names stay
                        // consecutive: for [A, null, B], A gets Field1 and B gets Field2.
                        column.FieldName = string.Concat("Field", ++counter);
                        column.Title = model.Name;
                        column.Visible = true;
                        column.MinWidth = 100;
                        if (column.FieldName != null)
                        {
                            // If setting the style or selector, or adding the column, throws, that
                            // column is dropped and the loop continues with the next entry.
                            try
                            {
                                column.AutoFilterControlStyle = this.Style;
                                column.CellContentTemplateSelector = this.TemplateSelector;
                                this.AssociatedObject.Columns.Add(column);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        private void ViewModel_RefreshPage(object sender, RefreshGridArgs e)
        {
            if (this.ViewModel != null)
            {
                // Actions not listed here fall through to default and leave the grid unchanged.
                switch (e.RefreshAction)
                {
                    case RefreshAction.VariableChange:
                        this.UpdateTemplate();
                        break;
                    case RefreshAction.RecipeRename:
                        this.UpdateColumnHeader(e.OldName, e.NewName);
                        break;
                    case RefreshAction.RecipeDelete:
                        this.RemoveColumns(e.ItemsToRemoved);
                        break;
                    case RefreshAction.ReloadAll:
                        this.AddAllColumns();
                        break;
                    default:
                        break;
                }
            }
        }

        private void RemoveColumns(System.Collections.Generic.IList<string> recipesItemsToModified)
        {
            foreach (var recipeName in recipesItemsToModified)
            {
                // Columns are matched by Title against the recipe name, and only the first match
                // per name is removed. This search covers every column, including the first seven.
                var column = this.AssociatedObject.Columns.FirstOrDefault(x => object.Equals(x.Title, recipeName));
                if (column != null)
                {
                    this.AssociatedObject.Columns.Remove(column);
                }
            }
        }

        private void UpdateColumnHeader(string oldName, string newName)
        {
            // Only the title changes, so the column keeps its FieldName and still shows the same
            // data.
            var recipeColumn = this.AssociatedObject.Columns.FirstOrDefault(x => object.Equals(x.Title, oldName));
            if (recipeColumn != null)
            {
                recipeColumn.Title = newName;
            }
        }
    }
}
