/*
 * Code-behind for a recipe binding selector view that only loads its XAML; it adds no key
 * handling.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for RecipeBindingSelectorView.xaml
    /// </summary>
    public partial class RecipeBindingSelectorView : IView, ISelectorView
    {
        public RecipeBindingSelectorView()
        {
            InitializeComponent();
        }
    }
}
