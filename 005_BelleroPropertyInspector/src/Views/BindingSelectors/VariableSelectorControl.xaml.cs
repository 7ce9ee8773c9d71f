/*
 * Defines a preview key action for the variable selector grid that turns Return into the view
 * model's OK command. It also holds the selector control's code-behind, which only loads its XAML.
 */
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Microsoft.Practices.Prism.Mvvm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Bellero.Utilities;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    public class VariableSelectorPreviewKeyDownAction : CommonControls.DataGrid.PreviewKeyDownAction
    {
        [CoverageExclude]
        protected override void Invoke(object parameter)
        {
            // Anything that is not a key event is ignored.
            if (!(parameter is KeyEventArgs args))
            {
                return;
            }

            // Return confirms through the view model found on the associated element's
            // DataContext; if that is not a VariableBindingSelectorViewModel, nothing runs and the
            // base action is skipped as well.
            if (args.Key == Key.Return)
            {
                ((AssociatedObject as FrameworkElement)?.DataContext as VariableBindingSelectorViewModel)?.InvokeOkCommand();
            }
            else
            {
                // Every other key keeps the base data grid behavior.
                base.Invoke(parameter);
            }
        }
    }

    /// <summary>
    /// Interaction logic for VariableSelectorControl.xaml
    /// </summary>
    public partial class VariableSelectorControl : UserControl, IView
    {
        public VariableSelectorControl()
        {
            InitializeComponent();
        }
    }
}
