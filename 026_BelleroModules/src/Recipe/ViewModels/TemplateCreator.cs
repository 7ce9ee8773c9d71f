/*
 * Builds Xceed DataGrid cell templates in code for editing one recipe's value in an ingredient
 * row. Each template's control takes the DataContext of the enclosing DataCell. It then binds
 * two-way to RecipeValues indexed by the recipe object passed in, so an edit lands in that row's
 * entry for that column's recipe. A combo box is built for a list of boolean choices and a text
 * box otherwise, and all members are static behind a private constructor.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.Utilities;

    using Xceed.Wpf.DataGrid;

    [CoverageExcludeAttribute]
    public sealed class TemplateCreator
    {

        #region Private Methods

        /// <summary>
        /// The (0) in the path is replaced by the first path parameter, so the indexer key is the
        /// recipe instance itself rather than a string; for recipe R the path reads
        /// RecipeValues[R].RecipeValue.
        /// </summary>
        private static BindingBase CreateBindingForRecipeValue(IRecipe recipe)
        {
            return new Binding { Path = new PropertyPath("RecipeValues[(0)].RecipeValue", recipe), Mode = BindingMode.TwoWay };
        }

        #endregion

        #region Constructors

        private TemplateCreator()
        {
        }

        #endregion

        #region Methods

        public static DataTemplate CreateComboBoxCellContentTemplate(IRecipe recipe, System.Collections.Generic.IList<RecipeBoolValue> recipeBoolValues)
        {
            var retval = new DataTemplate();
            // Binds to the DataContext of the nearest enclosing DataCell (ancestor level 1), so
            // the value binding below resolves against that cell's data.
            var dataContextBinding = new Binding { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataCell), 1), Path = new PropertyPath("DataContext") };
            var combobox = new FrameworkElementFactory(typeof(ComboBox));
            combobox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            combobox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            // A NaN width means automatic sizing, letting the stretch alignment fill the cell.
            combobox.SetValue(FrameworkElement.WidthProperty, double.NaN);
            combobox.SetValue(FrameworkElement.MarginProperty, new Thickness());           combobox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = recipeBoolValues });
            combobox.SetValue(FrameworkElement.DataContextProperty, dataContextBinding);
            // The supplied list gives the choices: DisplayValue is the shown text and Value is
            // what gets written back.
            combobox.SetValue(ItemsControl.DisplayMemberPathProperty, "DisplayValue");
            combobox.SetValue(Selector.SelectedValuePathProperty, "Value");
            // Choosing an item writes its Value into the recipe's entry, and a change in that
            // entry moves the selection.
            combobox.SetBinding(Selector.SelectedValueProperty, CreateBindingForRecipeValue(recipe));

            retval.VisualTree = combobox;
            return retval;
        }

        public static DataTemplate CreateTextBoxCellContentTemplate(IRecipe recipe)
        {
            var retval = new DataTemplate();
            var textbox = new FrameworkElementFactory(typeof(TextBox));
            retval.VisualTree = textbox;
            textbox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            textbox.SetValue(FrameworkElement.MarginProperty, new Thickness());
            textbox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            // A minimum width of 100 keeps the box usable in a narrow column, while the NaN width
            // lets it grow to fill wider ones.
            textbox.SetValue(FrameworkElement.MinWidthProperty, 100d);
            textbox.SetValue(FrameworkElement.WidthProperty, double.NaN);
            var dataContextBinding = new System.Windows.Data.Binding { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Xceed.Wpf.DataGrid.DataCell), 1), Path = new PropertyPath("DataContext")};
            textbox.SetValue(FrameworkElement.DataContextProperty, dataContextBinding);
            // Same indexed path as CreateBindingForRecipeValue, but the typed text is committed
            // only when the box loses focus, not on each keystroke.
            var binding = new System.Windows.Data.Binding { Path = new PropertyPath("RecipeValues[(0)].RecipeValue", recipe), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
            textbox.SetBinding(TextBox.TextProperty, binding);
            return retval;
        }

        #endregion
    }
}
