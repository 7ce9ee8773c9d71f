/*
 * Code-behind for a toolbar view with no logic beyond loading its XAML. It implements Prism's
 * IView.
 */
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System.Windows.Controls;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// Interaction logic for RecipeToolBarView.xaml
    /// </summary>
    public partial class RecipeToolBarView : UserControl, IView
    {
        public RecipeToolBarView()
        {
            InitializeComponent();
        }
    }
}
