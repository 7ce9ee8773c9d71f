/*
 * Code-behind of the user editor view; its constructor only loads the view's XAML markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    public partial class UserEditorView : BaseGridView
    {
        public UserEditorView()
        {
            InitializeComponent();
        }
    }
}
