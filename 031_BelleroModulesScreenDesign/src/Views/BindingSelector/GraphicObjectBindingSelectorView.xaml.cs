/*
 * Turns tree selection changes in the binding selector into the view model's selected graphic
 * object, and leaves that selection alone while the view model is filtering.
 */
using Bellero.Modules.ScreenDesign.ViewModels.BindingSelector;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views.BindingSelector
{
    /// <summary>
    /// Interaction logic for GraphicObjectBindingSelectorView.xaml
    /// </summary>
    public partial class GraphicObjectBindingSelectorView : UserControl
    {
        public GraphicObjectBindingSelectorView()
        {
            InitializeComponent();
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is GraphicObjectBindingSelectorViewModel viewModel && !viewModel.IsFiltering)
            {
                // A new item that is not a SelectableObject clears the selection to null.
                viewModel.SelectedGraphicObject = e.NewValue as Core.BindingManagement.SelectableObject;
            }
        }
    }
}
