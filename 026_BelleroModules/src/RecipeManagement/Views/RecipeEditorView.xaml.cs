/*
 * Code-behind that only loads the recipe editor grid view's XAML.
 */
using Bellero.Core.Controls;
namespace Bellero.Modules.RecipeManagement.Views
{
	public partial class RecipeEditorView : BaseGridView
    {
        public RecipeEditorView()
        {
            InitializeComponent();
        }
    }
}
