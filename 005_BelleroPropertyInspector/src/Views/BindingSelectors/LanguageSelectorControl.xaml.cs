/*
 * Code-behind for the language selector view, marked as a Prism view through IView; the
 * constructor only loads its XAML.
 */
using Microsoft.Practices.Prism.Mvvm;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for LanguageSelectorControl.xaml
    /// </summary>
    public partial class LanguageSelectorControl : UserControl, IView
    {
        public LanguageSelectorControl()
        {
            InitializeComponent();
        }
    }
}
