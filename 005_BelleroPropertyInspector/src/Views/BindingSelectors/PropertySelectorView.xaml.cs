/*
 * Code-behind for a property selector view that only loads its XAML and declares its view
 * interfaces.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for PropertySelectorView.xaml
    /// </summary>
    public partial class PropertySelectorView :IView, IPropertySelectorView
    {
        public PropertySelectorView()
        {
            InitializeComponent();
        }
    }
}
