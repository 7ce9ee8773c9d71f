/*
 * Code-behind for the binding selector view; it resizes the first grid column when the ingredient
 * view's visibility changes.
 */
using Bellero.Core.Controls;
using System.Windows;
using System.Windows.Controls;


namespace Bellero.Modules.RecipeManagement.Views
{
    /// <summary>
    /// Interaction logic for RecipeBindingSelectorView.xaml
    /// </summary>
    public partial class RecipeBindingSelectorView : UserControl
    {
        public RecipeBindingSelectorView()
        {
            this.InitializeComponent();
        }

        private void IngredientViewVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guards against a grid with no column definitions. When visible, the first column
            // takes all remaining space (one star); when hidden, it shrinks to its content.
            if (this.ViewContainer.ColumnDefinitions.Count > 0)
            {
                this.ViewContainer.ColumnDefinitions[0].Width = (bool)e.NewValue ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            }
        }
    }
}
