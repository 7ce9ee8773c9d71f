using Bellero.Modules.Recipe.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// RecipeGroupView user control containing the DataGrid for both ingredients and recipes
    /// </summary>
    public partial class RecipeGroupView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeGroupView()
        {
            // No code-behind handlers; the grids in this view rely on markup only.
            InitializeComponent();
        }
    }
}
