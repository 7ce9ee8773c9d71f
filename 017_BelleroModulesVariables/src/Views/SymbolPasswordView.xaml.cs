/*
 * Copies the PasswordBox content into the SymbolPasswordViewModel as a SecureString on every
 * change, because PasswordBox.Password cannot be data-bound.
 */
using System.Security;
using System.Windows.Controls;
using System.Windows;
using Bellero.Modules.Variables.ViewModels.Symbol;

namespace Bellero.Modules.Variables.Views
{
    public partial class SymbolPasswordView : UserControl
    {
        public SymbolPasswordView() => InitializeComponent();

        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // When the DataContext is not a SymbolPasswordViewModel, the change is ignored.
            if (DataContext is SymbolPasswordViewModel viewModel)
            {
                viewModel.Password = PasswordBox.SecurePassword;
            }
        }
    }
}
