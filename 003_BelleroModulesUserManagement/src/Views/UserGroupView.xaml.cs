/*
 * Code-behind for the user group view; it does nothing beyond loading the view's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    /// <summary>
    /// UserGroupView.xaml
    /// </summary>
    public partial class UserGroupView : UserControl
    {
        public UserGroupView()
        {
            InitializeComponent();
        }
    }
}
