/*
 * Loads the password dialog's XAML; implementing Prism's IView lets the view be used where Prism
 * expects one.
 */
using Microsoft.Practices.Prism.Mvvm;
using System.Windows.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    /// <summary>
    /// Interaction logic for PasswordDialogContentView.xaml
    /// </summary>
    public partial class PasswordDialogContentView : UserControl, IView
    {
        public PasswordDialogContentView()
        {
            InitializeComponent();
        }
    }
}
