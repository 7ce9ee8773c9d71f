/*
 * Code-behind for the main user management view, which does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    /// <summary>
    /// UserManagementView.xaml
    /// </summary>
    public partial class UserManagementView : UserControl
    {
        public UserManagementView()
        {
            InitializeComponent();
        }
    }
}
