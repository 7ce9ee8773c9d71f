/*
 * Supplies code-behind for a resource dictionary of type templates. A data grid detail description
 * feeds child rows from a variable item's Children, and an Unloaded handler disposes the behaviors
 * attached to a text box.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.PropertyInspector.Views;
using Xceed.Wpf.DataGrid;

namespace Bellero.PropertyInspector.Template
{
    public class VariableDetailDescription : DataGridDetailDescription
    {
        protected override IEnumerable GetDetailsForParentItem(
  DataGridCollectionViewBase parentCollectionView, object parentItem)
        {
            // Rows of any other type, and variables whose Children is null, get null instead of a
            // collection.
            if (parentItem is VariableItemBindingViewModel viewModel && viewModel.Children != null)
            {
                return viewModel.Children;
            }

            return null;
        }
    }

    public partial class TypeTemplateResources : ResourceDictionary
    {
        public void TextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElementBehavior.Dispose(sender as FrameworkElement);
        }
    }
}
