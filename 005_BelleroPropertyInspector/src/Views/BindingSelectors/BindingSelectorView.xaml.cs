/*
 * Code-behind for a binding selector view that scrolls the data grid's selected row into view each
 * time the selection changes.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for BindingSelectorView.xaml
    /// </summary>
    public partial class BindingSelectorView :  IView
    {
        public BindingSelectorView()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // Selection can be cleared, which leaves nothing to scroll to, so that case returns
           // early.
           if (DataGrid.SelectedItem == null) return;
            DataGrid.ScrollIntoView(DataGrid.SelectedItem);
        }
    }
}
