/*
 * Code-behind for a language binding selector view that only loads its XAML; unlike some sibling
 * views it leaves Return untouched.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for LanguageBindingSelectorView.xaml
    /// </summary>
    public partial class LanguageBindingSelectorView : IView, ISelectorView
    {
        public LanguageBindingSelectorView()
        {
            InitializeComponent();
        }
    }
}
