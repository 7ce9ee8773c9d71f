/*
 * Code-behind of the all-users editor view; its constructor only loads the view's XAML markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    public partial class AllUserEditorView : BaseGridView
    {
        public AllUserEditorView()
        {
            InitializeComponent();
        }
    }
}
