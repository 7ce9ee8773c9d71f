/*
 * Code-behind that only loads the toolbar view's XAML.
 */
using System.Windows.Controls;

namespace Bellero.Modules.RecipeManagement.Views
{
	public partial class ToolBarView : UserControl
	{
		public ToolBarView()
		{
			InitializeComponent();
		}
	}
}
