/*
 * Code-behind that only loads the recipe container view's XAML.
 */
using Bellero.Core.Controls;
namespace Bellero.Modules.RecipeManagement.Views
{
	public partial class RecipeContainerView : StoreSpecificView
    {
        public RecipeContainerView()
        {
            InitializeComponent();
        }
    }
}
