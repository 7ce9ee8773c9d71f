/*
 * Code-behind of the user management container view; its constructor only loads the view's XAML
 * markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    public partial class UserManagementContainerView : StoreSpecificView
    {
        public UserManagementContainerView()
        {
            InitializeComponent();
        }
    }
}
