/*
 * Plain UserControl code-behind; its constructor only loads the toolbar's XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    public partial class UserToolBarView : UserControl
    {
        public UserToolBarView()
        {
            InitializeComponent();
        }
    }
}
